<%@ Page Language="C#" MasterPageFile="~/Maintainance/Master.master" Inherits="OpenPhotoAlbum.Maintainance.Services" Title="Restricted Services" %>
<asp:Content ContentPlaceHolderID="ph1" runat="server">
    Blocked IP address: <asp:TextBox ID="tbIpAddress" runat="server" />
    <asp:Button ID="btnSubmit" runat="server" Text="Add" OnClick="btnSubmit_Click" />
    <asp:GridView ID="gridView" runat="server" DataSourceID="LinqDataSource1" AutoGenerateColumns="false">
        <Columns>
            <asp:BoundField DataField="Address" HeaderText="Address" />
            <asp:BoundField DataField="StartingDate" HeaderText="Since" />
        </Columns>
    </asp:GridView>
    <asp:LinqDataSource ID="LinqDataSource1" runat="server" ContextTypeName="OpenPhotoAlbum.DbAccess.DataClassesUADataContext" TableName="IpAddresses" />
</asp:Content>
