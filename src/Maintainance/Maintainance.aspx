<%@ Page Language="C#" MasterPageFile="~/Maintainance/Master.master" Inherits="OpenPhotoAlbum.Maintainance.Activities" Title="Activities" %>
<asp:Content ContentPlaceHolderID="ph1" runat="server">
    <asp:UpdatePanel ID="up1" runat="server">
        <ContentTemplate>
            IP: <asp:TextBox ID="tbKeyword" runat="server" />
            <asp:Button ID="btnSearchIp" runat="server" Text="Search" OnClick="btnSearchIp_Click" />
            <asp:Button ID="btnShowAll" runat="server" Text="Show all" OnClick="btnShowAll_Click" />
            <asp:GridView ID="gridView" runat="server" DataSourceID="LinqDataSourceAll" AutoGenerateColumns="false">
                <Columns>
                    <asp:BoundField DataField="ActionTime" HeaderText="Time" />
                    <asp:BoundField DataField="IpAddress" HeaderText="Address" />
                    <asp:BoundField DataField="ActionType" HeaderText="Action" />
                    <asp:BoundField DataField="ActionData1" HeaderText="Data 1" />
                    <asp:BoundField DataField="ActionData2" HeaderText="Data 2" />
                    <asp:BoundField DataField="ActionData3" HeaderText="Data 3" />
                </Columns>
            </asp:GridView>
            <asp:LinqDataSource ID="LinqDataSourceAll" runat="server" ContextTypeName="OpenPhotoAlbum.DbAccess.DataClassesUADataContext" TableName="Actions" OrderBy="ActionTime desc" />
            <asp:LinqDataSource ID="LinqDataSourceIp" runat="server" ContextTypeName="OpenPhotoAlbum.DbAccess.DataClassesUADataContext" TableName="Actions" OrderBy="ActionTime desc" Where="IpAddress == @IpAddress">
                <WhereParameters>
                    <asp:ControlParameter Name="IpAddress" ControlID="tbKeyword" PropertyName="Text" Type="String" />
                </WhereParameters>
            </asp:LinqDataSource>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
