/*
 * Holds the short codes that ActionManager saves in the ActionType column. Some values are
 * abbreviated, such as "PwdChange" and "AppError". The value, not the constant name, is what gets
 * stored, so changing a value stops it from matching rows already written.
 */
namespace OpenPhotoAlbum.BusinessLogics
{
    public class ActionTypes
    {
        public const string LoginSuccess            = "LoginSuccess";
        public const string LoginFailure            = "LoginFailure";
        public const string PhotoUpload             = "PhotoUpload";
        public const string PhotoTitleChange        = "PhotoTitleChange";
        public const string PhotoDescriptionChange  = "PhotoDescriptionChange";
        public const string PasswordChange          = "PwdChange";
        public const string EmailChange             = "EmailChange";
        public const string Comment                 = "Comment";
        public const string UserRegisteration       = "UserReg";
        public const string PasswordRecoveryEmailSent  = "PwdRecoveryEmailSent";
        public const string ApplicationError        = "AppError";
    }
}
