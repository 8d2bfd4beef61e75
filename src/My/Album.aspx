<%@ Page Language="C#" MasterPageFile="~/My/My.master" Inherits="OpenPhotoAlbum.My.Album" %>
<asp:Content ContentPlaceHolderID="ph1" runat="server">
    <asp:ScriptManagerProxy ID="scriptManagerProxy" runat="server" />
    <asp:HiddenField ID="hfAlbumId" runat="server" />
    <asp:HiddenField ID="hfAlbumTitle" runat="server" />
    <album:TabPanels ID="tabPanels" runat="server" />
    <album:TabPanel ID="pnlUpload" runat="server">
        <asp:Literal ID="lblSelectPhotoFile" runat="server" /> <asp:FileUpload ID="fileUpload" runat="server" /><br />
        <asp:Literal ID="lblCaption" runat="server" /> <asp:TextBox ID="tbCaption" runat="server" />
        <asp:Button ID="btnUpload" runat="server" OnClientClick="$get(this.id.replace('btnUpload', 'lblWait')).style.display = '';" />
        <asp:Label ID="lblWait" runat="server" style="display: none" />
    </album:TabPanel>
    <album:TabPanel ID="pnlSharingAddress" runat="server">
        <asp:Literal ID="ltrSharingAddress" runat="server" />
        <asp:HyperLink ID="hlVisit" runat="server" />
    </album:TabPanel>
    <asp:UpdatePanel ID="upPhotos" runat="server">
        <ContentTemplate>
            <asp:Repeater ID="rptPhotos" runat="server">
                <ItemTemplate>
                    <div class="photo">
                        <asp:HyperLink ID="hlPhoto" runat="server"><asp:Image ID="imgPhoto" runat="server" /></asp:HyperLink>
                        <div>
                            <album:InplaceEditLabel ID="lblCaption" runat="server" OnClientTextChanged="captionChanged" />
                            <album:TooltipExtender ID="ttCaption" runat="server" TargetControlID="lblCaption" />
                        </div>
                        <album:AlbumLinkButton ID="linkBtnDelete" runat="server" />
                        <album:TooltipExtender ID="ttDelete" runat="server" TargetControlID="linkBtnDelete" />
                        <album:AlbumLinkButton ID="linkBtnCover" runat="server" />
                        <album:TooltipExtender ID="ttCover" runat="server" TargetControlID="linkBtnCover" />
                    </div>
                </ItemTemplate>
            </asp:Repeater>
        </ContentTemplate>
    </asp:UpdatePanel>
    <script type="text/javascript">
        // ContextData1 is the photo id, ContextData2 the client id of the photo's link.
        function captionChanged(sender) {
            OpenPhotoAlbum.My.Photos.UpdatePhotoTitleWithReturn(sender.get_ContextData1(), sender.get_Text(),
                $get('<%= hfAlbumId.ClientID %>').value, $get('<%= hfAlbumTitle.ClientID %>').value, function (url) {
                    $get(sender.get_ContextData2()).href = url;
                });
        }
    </script>
</asp:Content>
