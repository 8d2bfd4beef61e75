<%@ Page Language="C#" MasterPageFile="~/Maintainance/Master.master" Inherits="OpenPhotoAlbum.Maintainance.Default" Title="Maintainance Console" %>
<asp:Content ContentPlaceHolderID="ph1" runat="server">
    <ul>
        <li><asp:HyperLink ID="hlLatestUploadedPhotos" runat="server" NavigateUrl="~/Maintainance/Photos.aspx" Text="Latest Uploaded Photos" /></li>
        <li><asp:HyperLink ID="hlLatestCreatedAlbums" runat="server" NavigateUrl="~/Maintainance/Albums.aspx" Text="Latest Created Albums" /></li>
        <li><asp:HyperLink ID="hlLatestSubmittedComments" runat="server" NavigateUrl="~/Maintainance/Comments.aspx" Text="Latest Submitted Comments" /></li>
        <li><asp:HyperLink ID="hlActivities" runat="server" NavigateUrl="~/Maintainance/Maintainance.aspx" Text="Activities" /></li>
        <li><asp:HyperLink ID="hlServices" runat="server" NavigateUrl="~/Maintainance/Services.aspx" Text="Restricted Services" /></li>
        <li><asp:LinkButton ID="linkBtnClearCache" runat="server" Text="Clear Cache" /></li>
        <li>
            <asp:HiddenField ID="hfUserName" runat="server" />
            <asp:LinkButton ID="linkBtnLoginAs" runat="server" Text="Log in as ..." OnClick="linkBtnLoginAs_Click"
                OnClientClick="var name = window.prompt('User name'); if (!name) { return false; } document.getElementById(this.id.replace('linkBtnLoginAs', 'hfUserName')).value = name;" />
        </li>
    </ul>
</asp:Content>
