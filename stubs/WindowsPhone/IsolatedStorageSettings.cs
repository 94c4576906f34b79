// Stands in for the phone's System.IO.IsolatedStorage.IsolatedStorageSettings: a dictionary that
// Save() writes to a file in the app's isolated store, read back at the next start.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace System.IO.IsolatedStorage
{
    public sealed class IsolatedStorageSettings : Dictionary<string, object>
    {
        private const string FileName = "__ApplicationSettings";
        private static IsolatedStorageSettings FApplicationSettings;

        public static IsolatedStorageSettings ApplicationSettings
        {
            get { return FApplicationSettings ?? (FApplicationSettings = Load()); }
        }

        public bool Contains(string key)
        {
            return ContainsKey(key);
        }

        /// <summary>
        /// One line a setting: key, value type and value, separated by tabs.
        /// </summary>
        public void Save()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (StreamWriter writer = new StreamWriter(store.CreateFile(FileName)))
            {
                // Each value is written as invariant text and read back with Convert.ChangeType,
                // so only simple convertible values such as numbers, strings and booleans come
                // back; the phone's settings serialize data-contract types as well.
                foreach (KeyValuePair<string, object> setting in this)
                    writer.WriteLine(setting.Key + "\t" + setting.Value.GetType().FullName + "\t" + Convert.ToString(setting.Value, CultureInfo.InvariantCulture));
            }
        }

        private static IsolatedStorageSettings Load()
        {
            IsolatedStorageSettings settings = new IsolatedStorageSettings();
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (!store.FileExists(FileName))
                    return settings;
                using (StreamReader reader = new StreamReader(store.OpenFile(FileName, FileMode.Open, FileAccess.Read)))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string[] parts = line.Split(new[] { '\t' }, 3);
                        settings[parts[0]] = Convert.ChangeType(parts[2], Type.GetType(parts[1]), CultureInfo.InvariantCulture);
                    }
                }
            }
            return settings;
        }
    }
}
