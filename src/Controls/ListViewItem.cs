/*
 * Holds three strings per list entry: a thumbnail URL, a link URL and a display name.
 */
namespace OpenPhotoAlbum.Controls
{
    public class ListViewItem
    {

        public string thumbnailUrl
        {
            get;
            set;
        }

        public string linkUrl
        {
            get;
            set;
        }

        public string name
        {
            get;
            set;
        }

    }
}
