/*
 * Reads and writes two settings in the app's isolated settings store: the backup server address
 * and a flag for hiding field values. Each property setter stores the value and saves the whole
 * store at once, while the getters fall back to a default when the key is absent.
 */
using System;
using System.IO.IsolatedStorage;

namespace Cryp2pass
{
    /// <summary>
    /// Represents the application settings on Isolated Storage.
    /// </summary>
    public class Settings
    {
        const string ServerIpAdressKeyName = "ServerIpAdress";
        const string ServerIpAdressDefault = "192.168.178.24:1024";
        const string AutoHideFieldValueKeyName = "AutoHideFieldValue";
        
        public Settings()
        {
            // ApplicationSettings is a single store for the whole app, so every Settings instance
            // reads and writes the same data.
            isolatedStore = IsolatedStorageSettings.ApplicationSettings;
        }

        IsolatedStorageSettings isolatedStore;

        /// <summary>
        /// Returns true only when the key is new or its stored value differs by Equals, which
        /// compares boxed values such as bools by value. An equal value leaves the store unchanged.
        /// </summary>
        public bool AddOrUpdateValue(string Key, Object value)
        {
            bool valueChanged = false;

            // If the key exists
            if (isolatedStore.Contains(Key))
            {
                // If the value has changed
                if (!Equals(isolatedStore[Key], value))
                {
                    // Store the new value
                    isolatedStore[Key] = value;
                    valueChanged = true;
                }
            }
            // Otherwise create the key.
            else
            {
                isolatedStore.Add(Key, value);
                valueChanged = true;
            }
            return valueChanged;
        }

        /// <summary>
        /// Works for any key that holds a string. The cast throws if the value stored under the key
        /// is not a string.
        /// </summary>
        public string GetIpAdressOrDefault(string Key, string defaultValue)
        {
            string value;
            if (isolatedStore.Contains(Key))
            {
                value = (string)isolatedStore[Key];
            }
            else
            {
                value = defaultValue;
            }

            return value;
        }

        public void Save()
        {
            isolatedStore.Save();
        }

        public string ServerIpAdress
        {
            get
            {
                return GetIpAdressOrDefault(ServerIpAdressKeyName, ServerIpAdressDefault);
            }
            set
            {
                AddOrUpdateValue(ServerIpAdressKeyName, value);
                // Save runs even when AddOrUpdateValue reports no change, so every assignment
                // writes the store to isolated storage.
                Save();
            }
        }
        // Autocheck-boolean for WP
        // return true as default when the key is not stored
        public bool AutoHideFieldValue
        {
            get
            {
                return isolatedStore.Contains(AutoHideFieldValueKeyName) ? (bool)isolatedStore[AutoHideFieldValueKeyName] : true;
            }
            set
            {
                AddOrUpdateValue(AutoHideFieldValueKeyName, value);
                Save();
            }
        }

    }
}
