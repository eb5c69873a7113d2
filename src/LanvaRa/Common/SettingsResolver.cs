/*
 * Key-value settings store backed by ES3; keys still held by ES2 under
 * Constants.Settings.DefaultSettings are moved over on their first read.
 */
namespace LanvaRa.Common
{
    public static class SettingsResolver
    {
        /// <summary>
        /// Is exist setting
        /// </summary>
        public static bool IsExist(string name)
        {
            if (ES3.KeyExists(name))
                return true;

            if (ES2.Exists(name, Constants.Settings.DefaultSettings))
                return true;

            return false;
        }

        /// <summary>
        /// Get game setting to old version
        /// </summary>
        public static T GetSetting<T>(string name, T defaultValue)
        {
            // ES3 is checked first, so once a key has been written there, an ES2 copy is never
            // read.
            if (ES3.KeyExists(name))
            {
                return (ES3.Load<T>(name));
            }

            if (ES2.Exists(name, Constants.Settings.DefaultSettings))
            {
                // The value is loaded from ES2, deleted there and saved to ES3, so the next read
                // takes the ES3 branch; a default is returned without being saved.
                T value = ES2.Load<T>(name, Constants.Settings.DefaultSettings);
                ES2.Delete(name, Constants.Settings.DefaultSettings);

                ES3.Save<T>(name, value);

                return value;
            }

            return defaultValue;
        }

        /// <summary>
        /// Set game setting
        /// </summary>
        public static void SetSetting<T>(string name, T t)
        {
            // Writes only to ES3, which GetSetting reads before ES2.
            ES3.Save<T>(name, t);
        }

        /// <summary>
        /// Delete game setting
        /// </summary>
        public static void DeleteSetting(string name)
        {
            // Removes the key from both stores, so no old ES2 value can come back through
            // GetSetting.
            if (ES2.Exists(name, Constants.Settings.DefaultSettings))
            {
                ES2.Delete(name, Constants.Settings.DefaultSettings);
            }

            if (ES3.KeyExists(name))
            {
                ES3.DeleteKey(name);
            }
        }
    }
}
