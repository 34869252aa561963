// Stand-in for Unity's PlayerPrefs: ints, floats and strings by key, kept in memory and written by
// Save to a file in Application.persistentDataPath, so a later run reads what an earlier one saved.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> ms_values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (ms_values == null)
                {
                    ms_values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath))
                        {
                            string[] parts = line.Split('\t');
                            string value = System.Uri.UnescapeDataString(parts[2]);
                            string key = System.Uri.UnescapeDataString(parts[1]);
                            if (parts[0] == "i")
                            {
                                ms_values[key] = int.Parse(value, CultureInfo.InvariantCulture);
                            }
                            else if (parts[0] == "f")
                            {
                                ms_values[key] = float.Parse(value, CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                ms_values[key] = value;
                            }
                        }
                    }
                }
                return ms_values;
            }
        }

        internal static void Unload()
        {
            // Unsaved values are dropped and the next read reloads the file; Unity keeps
            // PlayerPrefs in memory across scene loads.
            ms_values = null;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                string type = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                string value = System.Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                lines.Add(type + "\t" + System.Uri.EscapeDataString(pair.Key) + "\t" + System.Uri.EscapeDataString(value));
            }
            File.WriteAllLines(FilePath, lines);
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
        }

        public static string GetString(string key)
        {
            return GetString(key, string.Empty);
        }

        public static string GetString(string key, string defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }
    }
}
