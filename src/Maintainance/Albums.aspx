<%@ Page Language="C#" MasterPageFile="~/Maintainance/Master.master" Inherits="OpenPhotoAlbum.Maintainance.Albums" Title="Latest Created Albums" %>
<asp:Content ContentPlaceHolderID="ph1" runat="server">
    <asp:UpdatePanel ID="up" runat="server">
        <ContentTemplate>
            <asp:GridView ID="gridView" runat="server" DataSourceID="LinqDataSource1" DataKeyNames="AlbumId" AutoGenerateColumns="false">
                <Columns>
                    <asp:HyperLinkField DataTextField="AlbumTitle" DataNavigateUrlFields="AlbumId" DataNavigateUrlFormatString="~/Shared/Album.aspx?a={0}" HeaderText="Album" />
                    <asp:BoundField DataField="AlbumDescription" HeaderText="Description" />
                    <asp:BoundField DataField="AlbumCreationDate" HeaderText="Created" />
                    <asp:CheckBoxField DataField="Recommended" HeaderText="Recommended" />
                    <asp:ButtonField CommandName="Recommend" Text="Recommend / Unrecommend" />
                </Columns>
            </asp:GridView>
            <asp:LinqDataSource ID="LinqDataSource1" runat="server" ContextTypeName="OpenPhotoAlbum.DbAccess.DbLinqClassesDataContext" TableName="Albums" OrderBy="AlbumCreationDate desc" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
