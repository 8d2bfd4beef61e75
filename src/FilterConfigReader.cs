/*
 * Reads filter strings from the "filtersSection" configuration section. ConfigReader loads its
 * named section as a NameValueCollection on first use and reuses it for every later read on that
 * instance. FilterConfigReader is the shared instance bound to the filter section, with fixed keys
 * plus ReadCustomFilter for any other key.
 */
using System.Collections.Specialized;

namespace OpenPhotoAlbum
{
    public abstract class ConfigReader
    {
        private string _sectionName;
        private NameValueCollection _nameValueCollection;

        protected ConfigReader(string sectionName)
        {
            _sectionName = sectionName;
        }

        protected string ReadConfigValue(string key)
        {
            // Returns null when the key is not in the section.
            return ConfigItems[key];
        }

        protected NameValueCollection ReadConfigItems()
        {
           return ConfigItems;
        }

        private NameValueCollection ConfigItems {
            get {
                if (_nameValueCollection == null)
                {
                    // The cast needs the section to be declared with a handler that yields a
                    // NameValueCollection. If the section is missing, GetSection returns null, the
                    // field stays null and is looked up again next time, and ReadConfigValue fails
                    // with NullReferenceException.
                    _nameValueCollection = (NameValueCollection)System.Configuration.ConfigurationManager.GetSection(_sectionName);
                }
                return _nameValueCollection;
            }
        }
    }

    public class FilterConfigReader : ConfigReader
    {
        private const string NAME_OF_FILTER_SECTION = "filtersSection";
        private const string KEY_OF_GENERAL_FILTER = "GeneralFilter";
        private const string KEY_OF_USERNAME_FILTER = "UserNameFilter";
        private const string KEY_OF_PASSWORD_FILTER = "PasswordFilter";

        private static readonly FilterConfigReader _instance;

        static FilterConfigReader()
        {
            _instance = new FilterConfigReader();
        }

        public static FilterConfigReader Instance {
            get { return _instance; }
        }

        private FilterConfigReader() : base(NAME_OF_FILTER_SECTION)
        {
        }

        public string ReadGeneralFilter()
        {
            return ReadConfigValue(KEY_OF_GENERAL_FILTER);
        }

        public string ReadUserNameFilter()
        {
            return ReadConfigValue(KEY_OF_USERNAME_FILTER);
        }

        public string ReadPasswordFilter()
        {
            return ReadConfigValue(KEY_OF_PASSWORD_FILTER);
        }

        /// <summary>
        /// Reads any key in the filter section, not only the three named ones.
        /// </summary>
        public string ReadCustomFilter(string key)
        {
            return ReadConfigValue(key);
        }
    }
}
