// Stand-in for the maker's WebPMS.Config library, which no registry serves: settings come from
// the program's App.config.
using System.Configuration;

namespace WebPMS.Config
{
    public static class ConfigHandler
    {
        public static string GetConfigValue(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }
    }
}
