<%@ Page Language="C#" MasterPageFile="~/Root.Master" Inherits="OpenPhotoAlbum.Join" %>
<asp:Content ContentPlaceHolderID="phContent" runat="server">
    <table>
        <tr><td><asp:Literal ID="ltrUserName" runat="server" /></td><td><asp:TextBox ID="tbUserName" runat="server" TabIndex="1" /></td></tr>
        <tr><td><asp:Literal ID="ltrPassword" runat="server" /></td><td><asp:TextBox ID="tbPassword" runat="server" TextMode="Password" TabIndex="2" /></td></tr>
        <tr><td><asp:Literal ID="ltrConfirmPassword" runat="server" /></td><td><asp:TextBox ID="tbConfirmPassword" runat="server" TextMode="Password" TabIndex="3" /></td></tr>
        <tr><td><asp:Literal ID="ltrEmail" runat="server" /></td><td><asp:TextBox ID="tbEmail" runat="server" TabIndex="4" /> <asp:Literal ID="ltrOptional" runat="server" /><br /><asp:Literal ID="ltrBenefit" runat="server" /></td></tr>
        <tr><td><asp:Literal ID="ltrCode" runat="server" /></td><td><asp:Image ID="imgCode" runat="server" /><br /><asp:TextBox ID="tbCode" runat="server" TabIndex="5" /></td></tr>
        <tr><td></td><td><asp:CheckBox ID="cbUserAgreement" runat="server" TabIndex="6" /></td></tr>
        <tr><td></td><td><asp:Button ID="btnJoin" runat="server" OnClick="btnJoin_Click" TabIndex="8" /> <album:Message ID="msgError" runat="server" /></td></tr>
    </table>
</asp:Content>
