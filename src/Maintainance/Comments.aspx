<%@ Page Language="C#" MasterPageFile="~/Maintainance/Master.master" Inherits="OpenPhotoAlbum.Maintainance.Comments" Title="Latest Submitted Comments" %>
<asp:Content ContentPlaceHolderID="ph1" runat="server">
    <asp:UpdatePanel ID="updatePanel" runat="server">
        <ContentTemplate>
            <asp:GridView ID="gridView" runat="server" DataSourceID="LinqDataSource1" AutoGenerateColumns="false">
                <Columns>
                    <asp:BoundField DataField="CommentContent" HeaderText="Comment" />
                    <asp:TemplateField HeaderText="User">
                        <ItemTemplate><asp:HyperLink ID="hlUser" runat="server" /></ItemTemplate>
                    </asp:TemplateField>
                    <asp:BoundField DataField="IpAddress" HeaderText="Address" />
                    <asp:BoundField DataField="CommentDateTime" HeaderText="Time" />
                    <asp:TemplateField HeaderText="Photo">
                        <ItemTemplate><asp:HyperLink ID="hlPhoto" runat="server" /></ItemTemplate>
                    </asp:TemplateField>
                </Columns>
            </asp:GridView>
            <asp:LinqDataSource ID="LinqDataSource1" runat="server" ContextTypeName="OpenPhotoAlbum.DbAccess.DbLinqClassesDataContext" TableName="Comments" OrderBy="CommentDateTime desc" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
