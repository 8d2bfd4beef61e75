<%@ Page Language="C#" MasterPageFile="~/Shared/Shared.master" Inherits="OpenPhotoAlbum.Shared.Album" %>
<asp:Content ContentPlaceHolderID="ph1" runat="server">
    <h3><%= HttpUtility.HtmlEncode(CurrentAlbum.AlbumTitle) %></h3>
    <div style="float: right; width: 200px">
        <div id="albumList"></div>
        <album:Paginator ID="pgn" runat="server" PageIndexChanged="albumPageChanged" />
    </div>
    <div id="photos"></div>
    <script type="text/javascript">
        var userId = '<%= AlbumOwner.UserId %>';
        function albumPageChanged(sender) {
            OpenPhotoAlbum.Shared.Albums.GetAlbums(userId, sender.get_PageIndex(), true, function (json) { showAlbums('albumList', json, false); });
        }
        Sys.Application.add_load(function () {
            OpenPhotoAlbum.Shared.Photos.GetPhotos('<%= CurrentAlbum.AlbumId %>', function (json) {
                var photos = Sys.Serialization.JavaScriptSerializer.deserialize(json), html = [];
                for (var i = 0; i < photos.length; i++) {
                    html.push('<div class="photo"><a href="' + photos[i].SharedPhotoUrl + '"><img src="' + photos[i].PhotoPipeUrl + '" alt="" /></a><br />' + photos[i].Caption + '</div>');
                }
                $get('photos').innerHTML = html.join('');
            });
            var paginator = $find('<%= pgn.ClientID %>');
            OpenPhotoAlbum.Shared.Albums.GetTotalPages(userId, true, function (total) {
                paginator.set_TotalPages(total);
                OpenPhotoAlbum.Shared.Albums.GetPageNumberOfAlbumInList(userId, '<%= CurrentAlbum.AlbumId %>', function (page) { paginator.set_PageIndex(page, true); });
            });
        });
    </script>
</asp:Content>
