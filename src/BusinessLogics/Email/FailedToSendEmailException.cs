/*
 * Exception with a fixed message that keeps the underlying failure as its inner exception.
 */
using System;

namespace OpenPhotoAlbum.BusinessLogics.Email
{
    public class FailedToSendEmailException : Exception
    {
        private const string MESSAGE = "Failed to send email.";

        public FailedToSendEmailException(Exception innerException) : base(MESSAGE, innerException) { }
    }
}
