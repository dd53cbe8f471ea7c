/*
 * Discovers plugins in a Plugins folder under the current directory and tracks each one's status
 * as an enabled or disabled string. GetPlugins returns nothing until Init has run. Init pairs each
 * DLL with a same-named properties JSON and looks its name up in propetries.ini. SavePropetries
 * later rewrites that file with a header line and the path of every enabled plugin.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace KPO_Course
{
    static class PluginsManager
    {
        private static Dictionary<Plugin, string> plugins = new Dictionary<Plugin, string>();

        private static String pluginPath = "Plugins";

        public static Dictionary<Plugin, string> GetPlugins()
        {
            return plugins;
        }

        public static void Init()
        {
            // Throws if the Plugins folder does not exist.
            string[] files = Directory.GetFiles(Path.GetFullPath(pluginPath), "*.dll");

            plugins.Clear();

            foreach (string file in files)
            {
                // A DLL without a matching Name.propetries.json beside it is skipped.
                if (Directory.GetFiles(Path.GetFullPath(pluginPath), Path.GetFileNameWithoutExtension(file) + ".propetries.json").Length > 0)
                {
                    // Adding plugins
                    String path = Path.GetFullPath(pluginPath) + @"\" +
                          Path.GetFileNameWithoutExtension(file) + ".propetries.json";

                    plugins.Add(new Plugin(path),
                        FindPlugin(file)
                    );
                }
            }
        }

        private static String FindPlugin(String name)
        {
            var fstream = new FileStream("propetries.ini", FileMode.Open);
            var reader = new StreamReader(fstream);

            String line;
            while ((line = reader.ReadLine()) != null)
            {
                // Two extensions are stripped from the line, so a line ending in
                // Foo.propetries.json reduces to Foo and matches Foo.dll.
                if (Path.GetFileNameWithoutExtension(name).Equals(Path.GetFileNameWithoutExtension(Path.GetFileNameWithoutExtension(line))))
                {
                    reader.Close();
                    fstream.Close();
                    return "enabled";
                }
            }
            reader.Close();
            fstream.Close();
            return "disabled";
        }

        public static void SavePropetries(Dictionary<Plugin, String> plugins)
        {
            // Truncate requires propetries.ini to exist already, and it empties the file before
            // writing.
            var fstream = new FileStream("propetries.ini", FileMode.Truncate);
            var sw = new StreamWriter(fstream);

            sw.WriteLine("Enabled");
            foreach (KeyValuePair<Plugin, String> kvp in plugins)
            {
                if (kvp.Value.ToLower().Equals("enabled"))
                    sw.WriteLine(kvp.Key.Path);
            }
            sw.Close();
            fstream.Close();
        }
    }
}
