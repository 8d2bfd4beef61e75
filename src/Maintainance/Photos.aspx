<%@ Page Language="C#" MasterPageFile="~/Maintainance/Master.master" Inherits="OpenPhotoAlbum.Maintainance.Photos" Title="Latest Uploaded Photos" %>
<asp:Content ContentPlaceHolderID="ph1" runat="server">
    <asp:UpdatePanel ID="up1" runat="server">
        <ContentTemplate>
            <asp:GridView ID="GridView1" runat="server" DataSourceID="LinqDataSource1" DataKeyNames="PhotoId" AutoGenerateColumns="false">
                <Columns>
                    <asp:TemplateField HeaderText="Photo">
                        <ItemTemplate><asp:HyperLink ID="hlPhoto" runat="server"><asp:Image ID="imgPhoto" runat="server" /></asp:HyperLink></ItemTemplate>
                    </asp:TemplateField>
                    <asp:BoundField DataField="PhotoTitle" HeaderText="Title" />
                    <asp:TemplateField HeaderText="Album">
                        <ItemTemplate><asp:HyperLink ID="hlAlbum" runat="server" /> <%# AlbumCoverToString((bool)Eval("IsAlbumCover")) %></ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="User">
                        <ItemTemplate><asp:HyperLink ID="hlUser" runat="server" /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:BoundField DataField="PhotoCreationDate" HeaderText="Uploaded" />
                    <asp:TemplateField HeaderText="Banned">
                        <ItemTemplate><%# BoolToSymbol((bool)Eval("IsBanned")) %></ItemTemplate>
                    </asp:TemplateField>
                    <asp:TemplateField HeaderText="Promoted">
                        <ItemTemplate><%# BoolToSymbol((bool)Eval("IsPromoted")) %></ItemTemplate>
                    </asp:TemplateField>
                    <asp:ButtonField CommandName="BanUnban" Text="Ban / Unban" />
                    <asp:ButtonField CommandName="PromoteDemote" Text="Promote / Demote" />
                    <asp:ButtonField CommandName="DeletePhoto" Text="Delete" />
                </Columns>
            </asp:GridView>
            <asp:LinqDataSource ID="LinqDataSource1" runat="server" ContextTypeName="OpenPhotoAlbum.DbAccess.DbLinqClassesDataContext" TableName="Photos" OrderBy="PhotoCreationDate desc" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
