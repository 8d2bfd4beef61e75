/*
 * Carries no message or data of its own, so callers can tell it apart only by its type.
 */
using System;

namespace OpenPhotoAlbum.Shared
{
    public class PhotoNotFoundException : Exception
    {
        public PhotoNotFoundException()
        {
        }
    }
}
