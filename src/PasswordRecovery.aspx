<%@ Page Language="C#" MasterPageFile="~/Root.Master" Inherits="OpenPhotoAlbum.PasswordRecovery" %>
<asp:Content ContentPlaceHolderID="phContent" runat="server">
    <asp:Literal ID="ltrNewPassword" runat="server" />
    <asp:TextBox ID="tbNewPassword" runat="server" TextMode="Password" />
    <asp:Button ID="btnSubmit" runat="server" />
</asp:Content>
