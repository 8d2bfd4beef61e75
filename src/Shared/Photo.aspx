<%@ Page Language="C#" MasterPageFile="~/Shared/Shared.master" Inherits="OpenPhotoAlbum.Shared.Photo" %>
<%@ Register TagPrefix="album" TagName="CommentList" Src="~/Controls/CommentList.ascx" %>
<asp:Content ContentPlaceHolderID="ph1" runat="server">
    <h3><asp:Literal ID="lblTitle" runat="server" /></h3>
    <div><asp:Image ID="imgPhoto" runat="server" /></div>
    <div><asp:Literal ID="lblDescription" runat="server" /></div>
    <div><asp:Literal ID="lblCreationDate" runat="server" /></div>
    <album:CommentList ID="CommentList1" runat="server" />
</asp:Content>
