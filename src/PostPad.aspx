<%@ Page Language="C#" Inherits="OpenPhotoAlbum.PostPad" %>
<!DOCTYPE html>
<html xmlns="http://www.w3.org/1999/xhtml">
<head runat="server">
    <meta http-equiv="Content-Type" content="text/html; charset=utf-8" />
    <title></title>
</head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <asp:ScriptManager ID="scriptManager" runat="server" />
        <album:PostPad ID="postPad" runat="server" />
    </form>
</body>
</html>
