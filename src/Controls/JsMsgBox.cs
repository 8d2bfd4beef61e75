/*
 * Shows a browser alert, optionally followed by navigation, by registering a startup script; the
 * message and URL are serialized as JSON string literals so quotes and line breaks stay valid
 * inside the script.
 */
using System;
using System.Web.Script.Serialization;
using System.Web.UI;

namespace OpenPhotoAlbum.Controls
{
	public class JsMsgBox
	{
		public static void Show(Page page, String message)
		{
			// A new GUID as the script key keeps several alerts in one response from replacing
			// each other.
			ScriptManager.RegisterStartupScript(page, page.GetType(), Guid.NewGuid().ToString(), StringUtility.FormatWithInvariantCulture("window.alert({0});", ToJsString(message)), true);
		}

		public static void Show(Page page, String message, String url)
		{
			ScriptManager.RegisterStartupScript(page, page.GetType(), Guid.NewGuid().ToString(), StringUtility.FormatWithInvariantCulture("window.alert({0});document.location.href={1};", ToJsString(message), ToJsString(url)), true);
		}

		private static String ToJsString(String value)
		{
			return new JavaScriptSerializer().Serialize(value ?? String.Empty);
		}
	}
}
