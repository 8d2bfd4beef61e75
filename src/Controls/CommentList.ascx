<%@ Control Language="C#" Inherits="OpenPhotoAlbum.Controls.CommentList" %>
<asp:ScriptManagerProxy ID="scriptManagerProxy" runat="server" />
<div id="comments"></div>
<div class="commentForm">
    <textarea id="commentContent" rows="4" cols="50"></textarea><br />
    <img id="captchaImage" src="" alt="" /> <input id="captchaValue" type="text" size="6" />
    <input id="commentSubmit" type="button" value="OK" onclick="submitComment()" />
    <span id="commentError" class="failMessage"></span>
</div>
<script type="text/javascript">
    var commentPhotoId = '<%= OpenPhotoAlbum.UrlContext.PhotoId %>', isCommentsOwner = <%= IsCommentsOwner ? "true" : "false" %>, captchaData = null;
    function loadComments() {
        OpenPhotoAlbum.Shared.Comments.GetComments(commentPhotoId, function (json) {
            var comments = Sys.Serialization.JavaScriptSerializer.deserialize(json), html = [];
            for (var i = 0; i < comments.length; i++) {
                var c = comments[i];
                html.push('<div class="comment"><img src="' + c.Icon + '" alt="" width="48" height="48" /> '
                    + (c.Link ? '<a href="' + c.Link + '">' + c.Name + '</a>' : c.Name) + ' ' + c.Time
                    + (isCommentsOwner ? ' <a href="javascript:deleteComment(\'' + c.Id + '\')">[x]</a>' : '')
                    + '<div>' + c.Comment + '</div></div>');
            }
            $get('comments').innerHTML = html.join('');
        });
    }
    function newCaptcha() {
        OpenPhotoAlbum.Shared.Captcha.GenerateCaptchaData(function (json) {
            var captcha = Sys.Serialization.JavaScriptSerializer.deserialize(json);
            captchaData = captcha.Data;
            $get('captchaImage').src = captcha.Url;
            $get('captchaValue').value = '';
        });
    }
    function submitComment() {
        OpenPhotoAlbum.Shared.Comments.SubmitComment(commentPhotoId, $get('commentContent').value, $get('captchaValue').value, captchaData,
            function () { $get('commentContent').value = ''; $get('commentError').innerHTML = ''; newCaptcha(); loadComments(); },
            function (error) { $get('commentError').innerHTML = error.get_message(); newCaptcha(); });
    }
    function deleteComment(id) {
        OpenPhotoAlbum.My.Comments.DeleteComment(id, loadComments);
    }
    Sys.Application.add_load(function () { loadComments(); newCaptcha(); });
</script>
