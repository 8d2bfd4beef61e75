namespace OpenPhotoAlbum.Shared
{
    public partial class Album
    {
        protected global::OpenPhotoAlbum.Controls.Paginator pgn;
    }
}
