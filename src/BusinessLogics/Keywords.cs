/*
 * Shared keywords; "t" asks the photo pipe for a thumbnail.
 */
namespace OpenPhotoAlbum.BusinessLogics
{
    public class Keywords
    {
        public const string PipeCommandThumbnail = "t";
    }
}
