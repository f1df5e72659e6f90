using StarboundLauncher.Classes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace StarboundLauncher
{
    /// <summary>
    /// A settings file of key = value lines that keeps values as strings and converts them on read.
    /// </summary>
    public class Config
    {
        protected string file;
        protected Dictionary<string, string> values = new Dictionary<string, string>();


        public Config(string file = "")
        {
            // An empty name falls back to settings.config in the working directory.
            if (file == "")
                file = "settings.config";
            this.file = file;
        }

        public string GetFilePath()
        {
            return file;
        }

        /// <summary>
        /// LOAD CONFIGURATION
        /// </summary>
        public void LoadConfig()
        {
            Log.Write("Reading Config File " + file);
            if (!File.Exists(file))
            {
                Log.Write("Config File Does Not Exist! " + file);
                return;
            }

            string[] lines = File.ReadAllLines(file);


            foreach (string line in lines)
            {
                // Checking for '=' first means a line reaching TrimStart()[0] is never empty. A
                // '#' only counts as a comment when it is the first character after whitespace.
                if (!line.Contains("=") || line.TrimStart()[0] == '#')
                    continue; // If line doesn't contain a variable or is a comment skip it.

                string[] kv = line.Split('=');

                if (kv.Length < 2)
                    continue; // Something failed!

                // Separator Support
                string key = kv[0].Trim();
                string val = "";
                // Only the first '=' separates key from value; the rest are kept, so "a = b=c"
                // gives key "a" and value "b=c".
                for (int i = 1; i < kv.Length; i++)
                    val = val + (i != 1 ? "=" : "") + kv[i];
                val = val.Trim();


                // A repeated key overrides the earlier one, so the last occurrence wins.
                values[key] = val;
                Log.Write("-- Loaded '" + key + "' = '" + val + "'");
            }
            Log.Write("Finsihed Reading Config File " + file);
        }

        /// <summary>
        /// SAVE CONFIGURATION
        /// </summary>
        public void SaveConfig()
        {
            Log.Write("Saving Config File " + file);
            string buffer = "";
            foreach (string key in values.Keys)
            {
                string val = values[key];
                // Every key is written as "key = value" on its own line. Comments and blank lines
                // from the loaded file are not kept.
                buffer = buffer + key + " = " + val + "\r\n";
            }

            // Save
            string dir = Path.GetDirectoryName(file);
            // A bare file name has no directory part, so nothing is created for it.
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            File.WriteAllText(file, buffer);
            Log.Write("Saved Config File " + file);
        }

        /// <summary>
        /// Returns true if this configuration has the key
        /// </summary>
        public bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }
        /// <summary>
        /// Returns the value of the key in string format and if the key doesn't exist create one with default value.
        /// </summary>
        public string GetString(string key, string def = "", bool store_def = false)
        {
            string val;
            if (!values.TryGetValue(key, out val))
            {
                // Add is safe here because TryGetValue just found no entry for the key.
                if (store_def) values.Add(key, def);
                return def;
            }
            return val;
        }

        /// <summary>
        /// Returns true if the key was found and deleted otherwise false.
        /// </summary>
        public bool DeleteKey(string key)
        {
            return values.Remove(key);
        }

        /// <summary>
        /// Sets the key value regardless of what it is an returns it.
        /// </summary>
        public object SetKey(string key, object v)
        {
            // A null value throws here, since ToString is called on it.
            values[key] = v.ToString();
            return v;
        }

        /// <summary>
        /// Returns the value of the key in int format and if the key doesn't exist create one with default value.
        /// 
        /// </summary>
        public int GetInt(string key, int def = -1, bool store_def = false)
        {
            string val;
            if (!values.TryGetValue(key, out val))
            {
                if (store_def) values.Add(key, def.ToString());
                return def;
            }

            int num;
            if (!int.TryParse(val, out num))
            {
                // An unparsable stored value is replaced by the default only when store_def is
                // set; otherwise it stays in the file as it was.
                if (store_def) values[key] = def.ToString();
                return def;
            }
            return num;
        }

        /// <summary>
        /// Returns the value of the key in byte format and if the key doesn't exist create one with default value.
        /// 
        /// </summary>
        public byte GetByte(string key, byte def = 0, bool store_def = false)
        {
            string val;
            if (!values.TryGetValue(key, out val))
            {
                if (store_def) values.Add(key, def.ToString());
                return def;
            }

            byte num;
            if (!byte.TryParse(val, out num))
            {
                if (store_def) values[key] = def.ToString();
                return def;
            }
            return num;
        }

        /// <summary>
        /// Returns the value of the key in bool format and if the key doesn't exist create one with default value.
        /// </summary>
        public bool GetBool(string key, bool def = false, bool store_def = false)
        {
            string val;
            if (!values.TryGetValue(key, out val))
            {
                if (store_def) values.Add(key, def.ToString());
                return def;
            }

            bool bit;
            if (!bool.TryParse(val, out bit))
            {
                if (store_def) values[key] = def.ToString();
                return def;
            }
            return bit;
        }

        /// <summary>
        /// Returns the value of the key in double format and if the key doesn't exist create one with default value.
        /// </summary>
        public double GetDouble(string key, double def = -1.0, bool store_def = false)
        {
            string val;
            if (!values.TryGetValue(key, out val))
            {
                // Default and parsing both use the current culture, so a value saved under one
                // decimal separator may not parse under another.
                if (store_def) values.Add(key, def.ToString());
                return def;
            }

            double dub;
            if (!double.TryParse(val, out dub))
            {
                if (store_def) values[key] = def.ToString();
                return def;
            }
            return dub;
        }

        /// <summary>
        /// Returns the list of keys.
        /// 
        /// </summary>
        public string[] GetKeys()
        {
            return values.Keys.ToArray();
        }
    }
}
