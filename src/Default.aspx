<%@ Page Language="C#" MasterPageFile="~/Root.Master" Inherits="OpenPhotoAlbum.Default" %>
<asp:Content ContentPlaceHolderID="phContent" runat="server">
    <asp:Panel ID="pnlQuickLoginAnonymous" runat="server">
        <asp:HyperLink ID="hlJoin1" runat="server" />
    </asp:Panel>
    <asp:Panel ID="pnlQuickLoginRegistered" runat="server">
        <%= MySummary %>
        <asp:HyperLink ID="hlEdit" runat="server" />
        <asp:HyperLink ID="hlPublic" runat="server" />
    </asp:Panel>
    <album:SingleLineListView ID="lvPromotedPhotos" runat="server" />
    <album:MultiLineListView ID="lvLatestPhotos" runat="server" Width="700px" />
    <div class="listTitle"><asp:Literal ID="ltrRecommendedAlbum" runat="server" /></div>
    <asp:HyperLink ID="hlRecommendedAlbum" runat="server" />
</asp:Content>
