<%@ Page Language="C#" MasterPageFile="~/Shared/Shared.master" Inherits="OpenPhotoAlbum.Shared.Home" %>
<asp:Content ContentPlaceHolderID="ph1" runat="server">
    <div id="albums"></div>
    <script type="text/javascript">
        Sys.Application.add_load(function () {
            OpenPhotoAlbum.Shared.Albums.GetAlbums('<%= ((OpenPhotoAlbum.Shared.Shared)Master).User.UserId %>', 1, false, function (json) { showAlbums('albums', json, true); });
        });
    </script>
</asp:Content>
