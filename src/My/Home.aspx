<%@ Page Language="C#" MasterPageFile="~/My/My.master" Inherits="OpenPhotoAlbum.My.Home" %>
<asp:Content ContentPlaceHolderID="ph1" runat="server">
    <asp:ScriptManagerProxy ID="scriptManagerProxy" runat="server" />
    <album:TabPanels ID="tabPanels" runat="server" />
    <album:TabPanel ID="pnlCreateNewAlbum" runat="server" DefaultButton="btnCreateAlbum">
        <asp:Literal ID="ltrAlbumTitle" runat="server" />
        <asp:TextBox ID="tbAlbumTitle" runat="server" />
        <asp:Button ID="btnCreateAlbum" runat="server" />
    </album:TabPanel>
    <album:TabPanel ID="pnlSharingAddress" runat="server">
        <asp:Literal ID="ltrSharingAddress" runat="server" />
        <asp:HyperLink ID="hlVisit" runat="server" />
    </album:TabPanel>
    <asp:Panel ID="pnlTooltipParent" runat="server">
        <asp:Repeater ID="rptAlbums" runat="server">
            <ItemTemplate>
                <div class="album">
                    <asp:HyperLink ID="hlAlbum" runat="server" />
                    <div>
                        <album:InplaceEditLabel ID="lblTitle" runat="server" OnClientTextChanged="albumTextChanged" />
                        <album:TooltipExtender ID="ttTitle" runat="server" TargetControlID="lblTitle" />
                    </div>
                    <div>
                        <album:InplaceEditLabel ID="lblDescription" runat="server" OnClientTextChanged="albumTextChanged" />
                        <album:TooltipExtender ID="ttDescription" runat="server" TargetControlID="lblDescription" />
                    </div>
                    <asp:Label ID="lblCreationDate" runat="server" />
                    <asp:Label ID="lblLastModificationDate" runat="server" />
                    <album:AlbumLinkButton ID="linkBtnDelete" runat="server" />
                    <album:TooltipExtender ID="ttDelete" runat="server" TargetControlID="linkBtnDelete" />
                </div>
            </ItemTemplate>
        </asp:Repeater>
    </asp:Panel>
    <script type="text/javascript">
        // ContextData1 says which text changed, ContextData2 is the album id, ContextData3 the
        // client ids of the modification label and (for the title) the album link.
        function albumTextChanged(sender) {
            var ids = sender.get_ContextData3().split('|');
            if (sender.get_ContextData1() === 'title') {
                OpenPhotoAlbum.My.Albums.UpdateAlbumTitle(sender.get_ContextData2(), sender.get_Text(), function (result) {
                    var parts = result.split('|');
                    $get(ids[1]).href = parts[0];
                    $get(ids[0]).innerHTML = parts[1];
                });
            } else {
                OpenPhotoAlbum.My.Albums.UpdateAlbumDescription(sender.get_ContextData2(), sender.get_Text(), function (result) {
                    $get(ids[0]).innerHTML = result;
                });
            }
        }
    </script>
</asp:Content>
