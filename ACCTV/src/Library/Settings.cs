/*
 * Loads a settings object of type T from a JSON file, creating the directory and an empty file
 * when they are missing. Legacy SettingsPropertyValue collections can be copied into it through
 * T's string indexer, and Save writes it back as indented JSON.
 */
using ACCTV.Helper;
using ACCTV.Interfaces;
using System.Configuration;
using System.Text.Json;

namespace ACCTV.Library
{
    public class Settings<T> where T : ISettings
    {
        private string SettingsDirectory { get; set; }
        private string FileName { get; set; }

        public T Default { get; private set; }

        public bool Created { get; private set; } = false;

        public Settings(string directory, string file)
        {
            SettingsDirectory = directory;
            FileName = file;

            if (!Directory.Exists(SettingsDirectory))
                Directory.CreateDirectory(SettingsDirectory);

            if (!File.Exists($"{SettingsDirectory}\\{FileName}"))
            {
                File.Create($"{SettingsDirectory}\\{FileName}").Close();
                // Created tells callers that the file did not exist before this instance made it.
                Created = true;
            }

            try
            {
                Default = JsonSerializer.Deserialize<T>(File.ReadAllText($"{SettingsDirectory}\\{FileName}"))!;
            }
            catch
            {
                // A newly created empty file, or any text that does not parse, lands here, so
                // Default falls back to T built from an empty JSON object.
                Default = JsonSerializer.Deserialize<T>("{}")!;
            }
        }

        /// <summary>
        /// Copies each legacy value into Default by property name; nothing reaches disk until Save
        /// is called.
        /// </summary>
        public void Upgrade(SettingsPropertyValueCollection settingsProperty)
        {
            foreach (SettingsPropertyValue propertyValue in settingsProperty)
                Default[propertyValue.Name] = propertyValue.PropertyValue;
        }

        public void Save()
        {
            var fullPath = $"{SettingsDirectory}\\{FileName}";
            var jsonString = JsonSerializer.Serialize(Default, new JsonSerializerOptions() { WriteIndented = true });
            File.WriteAllText(fullPath, jsonString);
        }
    }
}
