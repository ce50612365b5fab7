// Stand-in for the PCLAppConfig package, which NuGet does not serve here: the app's settings,
// read from the first embedded resource of a loaded assembly whose name ends with "App.config"
// (<configuration><appSettings><add key="..." value="..."/></appSettings></configuration>).
// Initialise is not needed: the settings are found on first use.
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace PCLAppConfig
{
    public static class ConfigurationManager
    {
        private static NameValueCollection _appSettings;

        // The indexer answers null for a key that is absent. Until a settings file is found the
        // collection is empty, and the next read looks again.
        public static NameValueCollection AppSettings => _appSettings ?? ReadAppSettings();

        private static NameValueCollection ReadAppSettings()
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                string resourceName = assembly.GetManifestResourceNames()
                    .FirstOrDefault(name => name.EndsWith("App.config", StringComparison.Ordinal));
                if (resourceName == null)
                {
                    continue;
                }

                var settings = new NameValueCollection();
                using (Stream stream = assembly.GetManifestResourceStream(resourceName))
                {
                    XElement appSettings = XDocument.Load(stream).Root?.Element("appSettings");
                    if (appSettings != null)
                    {
                        foreach (XElement add in appSettings.Elements("add"))
                        {
                            settings[(string)add.Attribute("key")] = (string)add.Attribute("value");
                        }
                    }
                }

                _appSettings = settings;
                return settings;
            }

            return new NameValueCollection();
        }
    }
}
