<%@ Page Language="C#" MasterPageFile="~/My/My.master" Inherits="OpenPhotoAlbum.My.Settings" %>
<asp:Content ContentPlaceHolderID="ph1" runat="server">
    <album:TabPanels ID="tabPanels" runat="server" />
    <album:TabPanel ID="pnlChangePassword" runat="server" DefaultButton="btnSaveNewPassword">
        <table>
            <tr><td><asp:Literal ID="ltrOldPassword" runat="server" /></td><td><asp:TextBox ID="tbOldPassword" runat="server" TextMode="Password" /></td></tr>
            <tr><td><asp:Literal ID="ltrNewPassword1" runat="server" /></td><td><asp:TextBox ID="tbNewPassword1" runat="server" TextMode="Password" /></td></tr>
            <tr><td><asp:Literal ID="ltrNewPassword2" runat="server" /></td><td><asp:TextBox ID="tbNewPassword2" runat="server" TextMode="Password" /></td></tr>
            <tr><td></td><td><asp:Button ID="btnSaveNewPassword" runat="server" /> <album:Message ID="message" runat="server" /></td></tr>
        </table>
    </album:TabPanel>
    <album:TabPanel ID="pnlUpdateProfile" runat="server" DefaultButton="btnSaveProfile">
        <asp:Literal ID="ltrEmail" runat="server" /> <asp:TextBox ID="tbEmail" runat="server" />
        <asp:Button ID="btnSaveProfile" runat="server" /> <album:Message ID="messageProfile" runat="server" />
    </album:TabPanel>
    <album:TabPanel ID="pnlIcon" runat="server">
        <img src="<%= CurrentIconUrl %>" alt="" width="48" height="48" />
        <asp:FileUpload ID="fileUpload" runat="server" />
        <asp:Button ID="btnSaveIcon" runat="server" /> <album:Message ID="messageIcon" runat="server" />
    </album:TabPanel>
</asp:Content>
