/*
 * Exception with no message or extra data; its type alone signals the failure.
 */
using System;

namespace OpenPhotoAlbum.Shared
{
    public class UserNotFoundException : Exception
    {
        public UserNotFoundException() : base() { }
    }
}
