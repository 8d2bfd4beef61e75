/*
 * Exception with no message or data; only its type tells a catcher what failed.
 */
using System;

namespace OpenPhotoAlbum
{
    public class OwnerValidationFailureException : Exception
    {
        public OwnerValidationFailureException() : base() { }
    }
}
