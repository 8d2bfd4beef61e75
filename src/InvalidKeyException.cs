/*
 * Declares two exceptions, InvalidKeyException and UsedKeyException, which carry no message or
 * data of their own.
 */
using System;
using System.Web;

namespace OpenPhotoAlbum
{
    public class InvalidKeyException : System.Exception
    {
        public InvalidKeyException()
        {
        }
    }

    public class UsedKeyException : System.Exception
    {
        public UsedKeyException()
        {
        }
    }
}
