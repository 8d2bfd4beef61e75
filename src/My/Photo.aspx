<%@ Page Language="C#" MasterPageFile="~/My/My.master" Inherits="OpenPhotoAlbum.My.Photo" %>
<asp:Content ContentPlaceHolderID="ph1" runat="server">
    <asp:ScriptManagerProxy ID="scriptManagerProxy" runat="server" />
    <h3><album:InplaceEditLabel ID="lblTitle" runat="server" OnClientTextChanged="titleChanged" /></h3>
    <album:TooltipExtender ID="ttTitle" runat="server" TargetControlID="lblTitle" />
    <album:TabPanels ID="tabPanels" runat="server" />
    <album:TabPanel ID="pnlVisualEffects" runat="server">
        <% foreach (System.Reflection.FieldInfo effect in typeof(OpenPhotoAlbum.Controls.PhotoProcessors.VisualEffects).GetFields()) { %>
        <a href="javascript:preview('<%= effect.GetValue(null) %>')"><%= effect.Name %></a>
        <% } %>
        <a href="javascript:preview(null)">&#8634;</a>
        <input type="button" value="<%= lblTitle.Save %>" onclick="saveEffect(false)" />
        <input type="button" value="<%= lblTitle.Save %> +" onclick="saveEffect(true)" />
    </album:TabPanel>
    <album:TabPanel ID="pnlSharingAddress" runat="server">
        <asp:Literal ID="ltrSharingAddress" runat="server" />
        <asp:HyperLink ID="hlVisit" runat="server" />
    </album:TabPanel>
    <div><asp:Image ID="imgPhoto" runat="server" /></div>
    <album:InplaceEditLabel ID="lblDescription" runat="server" IsMultiLine="true" OnClientTextChanged="descriptionChanged" />
    <album:TooltipExtender ID="ttDescription" runat="server" TargetControlID="lblDescription" />
    <div><asp:Label ID="lblCreationDate" runat="server" /> <album:AlbumCommandLinkButton ID="linkBtnDelete" runat="server" /></div>
    <script type="text/javascript">
        var effect = null;
        function photo() { return $get('<%= imgPhoto.ClientID %>'); }
        function preview(name) {
            effect = name;
            photo().src = name ? '<%= UrlFormat %>'.replace('{0}', name) : '<%= DefaultUrl %>';
        }
        function saveEffect(asNew) {
            if (!effect) { return; }
            var photoId = '<%= lblTitle.ContextData1 %>';
            if (asNew) {
                OpenPhotoAlbum.My.Photos.SaveVisualEffectAs(photoId, effect, function () { document.location.href = '<%= AlbumUrl %>'; });
            } else {
                OpenPhotoAlbum.My.Photos.SaveVisualEffect(photoId, effect, function () { preview(null); photo().src += '&r=' + new Date().getTime(); });
            }
        }
        function titleChanged(sender) { OpenPhotoAlbum.My.Photos.UpdatePhotoTitle(sender.get_ContextData1(), sender.get_Text()); }
        function descriptionChanged(sender) { OpenPhotoAlbum.My.Photos.UpdatePhotoDescription(sender.get_ContextData1(), sender.get_Text()); }
    </script>
</asp:Content>
