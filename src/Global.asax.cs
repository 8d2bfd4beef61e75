/*
 * Hooks into the ASP.NET request pipeline. Each request first passes a service approval check that
 * ends the response when it fails, then takes its culture from the language cookie. During
 * authentication, a forms-authenticated principal is rebuilt with the single role found for its
 * user name.
 */
using System;
using System.Security.Principal;
using System.Globalization;
using System.Threading;
using System.Web;
using OpenPhotoAlbum.BusinessLogics;

namespace OpenPhotoAlbum
{
	public class Global : System.Web.HttpApplication
	{
		protected void Application_BeginRequest(object sender, EventArgs e)
		{
			// The approval check runs first, so an unapproved service ends the request before any
			// culture work.
			CheckServiceRestriction();
			DetectAndRestoreLanguageCookie();
		}

		private void CheckServiceRestriction()
		{
			if (!ServiceManager.Instance.IsApproved())
			{
				// Ends the response here, so no page is processed for this request.
				Response.End();
			}
		}

		private void DetectAndRestoreLanguageCookie()
		{
			HttpRequest request = HttpContext.Current.Request;
			// Written by Root's language buttons; when it is absent the default culture stays.
			HttpCookie cookie = request.Cookies[Root.COOKIE_LANG];
			if (cookie != null)
			{
				CultureInfo culture;
				try
				{
					culture = CultureInfo.CreateSpecificCulture(cookie.Value);
				}
				catch (CultureNotFoundException)
				{
					// An unknown name keeps the default culture.
					return;
				}
				// CurrentCulture drives formatting and CurrentUICulture picks resource strings;
				// Root reads the latter to decide which language button to disable.
				Thread.CurrentThread.CurrentCulture = culture;
				Thread.CurrentThread.CurrentUICulture = culture;
			}
		}

		protected void Application_AuthenticateRequest(object sender, EventArgs e)
		{
			// Set the role of user

			GenericPrincipal principal = HttpContext.Current.User as GenericPrincipal;
			// Only forms-authenticated principals are rebuilt; anonymous or other identities keep
			// their principal.
			if (principal == null || principal.Identity == null || !principal.Identity.AuthenticationType.Equals("Forms", StringComparison.OrdinalIgnoreCase))
			{
				return;
			}

			// Each check reloads the user by name, so a common user costs two lookups.
			// Administrator is tested first and wins.
			if (UserManager.Instance.IsAdministrator(principal.Identity.Name))
			{
				HttpContext.Current.User = new GenericPrincipal(principal.Identity, new string[] { RoleNames.Administrator });
			}
			else if (UserManager.Instance.IsUser(principal.Identity.Name))
			{
				HttpContext.Current.User = new GenericPrincipal(principal.Identity, new string[] { RoleNames.CommonUser });
			}
			else
			{
				// A forms-authenticated name with no user row, or with an unrecognised role name,
				// fails the request.
				throw new RoleNotFoundException();
			}
		}
	}

	public class RoleNotFoundException : Exception
	{
	}
}
