/*
 * Script-callable web service that deletes one comment: it parses the string id into a Guid, which
 * throws FormatException on bad input, checks ownership through AssertCommentOwner, then deletes
 * through CommentManager.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Web.Script.Services;
using OpenPhotoAlbum.DbAccess;
using OpenPhotoAlbum.BusinessLogics;
using OpenPhotoAlbum.Controls;

namespace OpenPhotoAlbum.My
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    [ScriptService]
    public class Comments : AlbumWebService
    {
        [WebMethod]
        public void DeleteComment(string commentId)
        {
            Guid commentGuid = new Guid(commentId);

            AssertCommentOwner(commentGuid);

            CommentManager.Instance.DeleteComment(commentGuid);
        }
    }
}
