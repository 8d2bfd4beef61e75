<%@ Page Language="C#" MasterPageFile="~/Root.Master" Inherits="OpenPhotoAlbum.Login" %>
<asp:Content ContentPlaceHolderID="phContent" runat="server">
    <album:TabPanels ID="tabPanels" runat="server" />
    <album:TabPanel ID="pnlLogin" runat="server" DefaultButton="btnLogin">
        <table>
            <tr><td><asp:Literal ID="ltrUserName" runat="server" /></td><td><asp:TextBox ID="tbUserName" runat="server" /></td></tr>
            <tr><td><asp:Literal ID="ltrPassword" runat="server" /></td><td><asp:TextBox ID="tbPassword" runat="server" TextMode="Password" /></td></tr>
            <tr><td></td><td><asp:CheckBox ID="cbRememberMe" runat="server" /></td></tr>
            <tr><td></td><td><asp:Button ID="btnLogin" runat="server" OnClick="btnLogin_Click" /> <album:Message ID="msgError" runat="server" /></td></tr>
            <tr><td></td><td><asp:HyperLink ID="hlJoin" runat="server" /></td></tr>
        </table>
    </album:TabPanel>
    <album:TabPanel ID="pnlRecovery" runat="server" DefaultButton="btnSend">
        <table>
            <tr><td><asp:Literal ID="ltrUserName2" runat="server" /></td><td><asp:TextBox ID="tbUserName2" runat="server" /></td></tr>
            <tr><td><asp:Literal ID="ltrEmail" runat="server" /></td><td><asp:TextBox ID="tbEmail" runat="server" /></td></tr>
            <tr><td></td><td><asp:Button ID="btnSend" runat="server" /> <album:Message ID="message" runat="server" /></td></tr>
        </table>
    </album:TabPanel>
</asp:Content>
