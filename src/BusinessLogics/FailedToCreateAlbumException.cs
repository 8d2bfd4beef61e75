/*
 * Exception with no message or data; Join throws it when album creation returns no id.
 */
using System;

namespace OpenPhotoAlbum.BusinessLogics
{
    public class FailedToCreateAlbumException : Exception
    {
        public FailedToCreateAlbumException() : base() { }
    }
}
