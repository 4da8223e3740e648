using System;
using System.Linq;
using System.Web;
using System.Configuration;


namespace Mvc3Demo.Common
{
    /// <summary>
    /// This class can be used to read values that are specified in your configuration
    /// file, but whose specific use is encapsulated into a more strongly-typed property
    /// and generally abstracted away from the code that deal with the configuration.
    /// </summary>
    public sealed class ConfigSettings
    {
        /// <summary>
        /// Names used to look up configuration entries, not the values themselves. Changing one
        /// means the same name must change in the configuration file.
        /// </summary>
        public const string DB_CONNECTION_STRING = "DBConnectionString";
        public const string DB_PROVIDER = "DBProvider";
 

        // *********************************************************************
        //  ConfigSettings
        //
        /// <summary>
        /// Public constructor; all useful members of the class are static.
        /// </summary>
        // ***********************************************************************/ 
        public ConfigSettings()
        {
        }


        // *********************************************************************
        //  ReadConfigValue
        //
        /// <summary>
        /// This method seeks to read a configuration value (AppSetting), and 
        /// gracefully handle missing or invalid values.
        /// </summary>
        // ***********************************************************************/ 
        public static String ReadConfigValue(string key, string defaultValue)
        {
            // Assigned in both the try and the catch, so it always has a value at the return.
            string val;
            try
            {
                // *********************************************************************
                // Check for a valid configuration value.
                // ***********************************************************************/ 
                val = ConfigurationManager.AppSettings[key];
                // Only an absent key (null) falls back to the default. A key present with an empty
                // value is returned as an empty string.
                if(val == null)
                    val = defaultValue;
            }
            catch
            {
                // *********************************************************************
                // No value found, so set the default value.
                // ***********************************************************************/ 
                val = defaultValue;
            }
            return val;
        }

        // *********************************************************************
        //  ReadConfigValue
        //
        /// <summary>
        /// This method seeks to read a configuration value (AppSetting), and 
        /// gracefully handle missing or invalid values.
        /// </summary>
        // ***********************************************************************/ 
        public static string ReadConfigValue(string key)
        {
            // Absent or unreadable keys come back as an empty string rather than null, so callers
            // can use the result without a null check.
            return ReadConfigValue(key, string.Empty);
        }
    }
}
