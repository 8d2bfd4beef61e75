/*
 * Reads SMTP and administrator mail settings from the "emailSection" configuration section through
 * the ConfigReader base, using one shared instance. The string readers return null when a key is
 * absent. ReadSmtpServerPort and ReadEnableSsl parse their values and throw when the key is
 * missing or malformed.
 */
namespace OpenPhotoAlbum
{
    public class EmailConfigReader : ConfigReader
    {
        private const string NAME_OF_EMAIL_SECTION     = "emailSection";
        private const string KEY_OF_SMTP_SERVER_ADDRESS = "SmtpServerAddress";
        private const string KEY_OF_SMTP_SERVER_PORT    = "SmtpServerPort";
        private const string KEY_OF_USER_NAME           = "UserName";
        private const string KEY_OF_PASSWORD            = "Password";
        private const string KEY_OF_FROM                = "From";
        private const string KEY_OF_ENABLE_SSL          = "EnableSsl";
        private const string KEY_OF_ADMIN_EMAIL         = "AdminEmail";

        private static readonly EmailConfigReader _instance;

        private EmailConfigReader() : base(NAME_OF_EMAIL_SECTION)
        {
        }

        static EmailConfigReader()
        {
            _instance = new EmailConfigReader();
        }

        public static EmailConfigReader Instance
        {
            get { return _instance; }
        }

        public string ReadSmtpServerAddress()
        {
            return ReadConfigValue(KEY_OF_SMTP_SERVER_ADDRESS);
        }

        public int ReadSmtpServerPort()
        {
            // int.Parse throws ArgumentNullException for a missing key and FormatException for
            // text such as "25a".
            return int.Parse(ReadConfigValue(KEY_OF_SMTP_SERVER_PORT));
        }

        public string ReadUserName()
        {
            return ReadConfigValue(KEY_OF_USER_NAME);
        }

        public string ReadPassword()
        {
            return ReadConfigValue(KEY_OF_PASSWORD);
        }

        public string ReadFrom()
        {
            return ReadConfigValue(KEY_OF_FROM);
        }

        public bool ReadEnableSsl()
        {
            // bool.Parse accepts "true" or "false" in any letter case, with surrounding white
            // space ignored, and throws otherwise.
            return bool.Parse(ReadConfigValue(KEY_OF_ENABLE_SSL));
        }

        public string ReadAdminEmail()
        {
            return ReadConfigValue(KEY_OF_ADMIN_EMAIL);
        }
    }
}
