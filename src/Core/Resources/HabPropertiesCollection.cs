using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace DotaHIT.Core.Resources
{
    /// <summary>
    /// Rows or sections by name, the name's case ignored. Enumerating it gives the rows.
    /// </summary>
    public class HabPropertiesCollection : IEnumerable<HabProperties>
    {
        private Dictionary<string, HabProperties> rows = new Dictionary<string, HabProperties>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// An unknown name reads as null.
        /// </summary>
        public HabProperties this[string name]
        {
            get
            {
                HabProperties hp;
                rows.TryGetValue(name, out hp);
                return hp;
            }
            set
            {
                value.name = name;
                rows[name] = value;
            }
        }

        /// <summary>
        /// The value of one key in one row; null when either is missing.
        /// </summary>
        public object this[string name, string key]
        {
            get
            {
                HabProperties hp = this[name];
                return hp == null ? null : hp[key];
            }
        }

        public HabProperties GetValue(string name)
        {
            return this[name];
        }

        /// <summary>
        /// Empty text when the row or the key is missing.
        /// </summary>
        public string GetStringValue(string name, string key)
        {
            HabProperties hp = this[name];
            return hp == null ? "" : hp.GetStringValue(key);
        }

        public bool TryGetValue(string name, out HabProperties hp)
        {
            return rows.TryGetValue(name, out hp);
        }

        public void Add(string name, HabProperties hp)
        {
            hp.name = name;
            rows.Add(name, hp);
        }

        /// <summary>
        /// Adds the rows and keys that are missing here; values already here are kept. The rows
        /// added are copies, so the merged collection never changes the other's rows.
        /// </summary>
        public void Merge(HabPropertiesCollection hpc)
        {
            foreach (HabProperties other in hpc)
            {
                HabProperties hp = this[other.name];
                if (hp == null)
                    Add(other.name, hp = new HabProperties());
                hp.Merge(other);
            }
        }

        /// <summary>
        /// Reads the [section] key=value text form; a missing file reads as empty.
        /// </summary>
        public void ReadFromFile(string filename)
        {
            if (File.Exists(filename))
                using (StreamReader reader = new StreamReader(filename, Encoding.UTF8))
                    ReadText(reader);
        }

        public void SaveToFile(string filename)
        {
            using (StreamWriter writer = new StreamWriter(filename, false, Encoding.UTF8))
                foreach (HabProperties hp in this)
                {
                    writer.WriteLine("[" + hp.name + "]");
                    foreach (KeyValuePair<string, object> kvp in hp)
                        writer.WriteLine(kvp.Key + "=" + kvp.Value);
                    writer.WriteLine();
                }
        }

        internal void ReadText(TextReader reader)
        {
            HabProperties section = null;
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.StartsWith("//"))
                    continue;
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    string name = line.Substring(1, line.Length - 2);
                    if (!rows.TryGetValue(name, out section))
                        Add(name, section = new HabProperties());
                    continue;
                }
                int pos = line.IndexOf('=');
                if (section != null && pos > 0)
                    section[line.Substring(0, pos).Trim()] = line.Substring(pos + 1).Trim();
            }
        }

        /// <summary>
        /// Reads an SLK table: row 1 names the columns, column 1 of every later row is its key.
        /// </summary>
        internal void ReadSlk(TextReader reader)
        {
            Dictionary<int, string> columns = new Dictionary<int, string>();
            Dictionary<int, HabProperties> slkRows = new Dictionary<int, HabProperties>();
            int y = 0;
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                if (!line.StartsWith("C;"))
                    continue;
                // The value runs from K to the end of the line, so a string may hold semicolons.
                int kpos = line.IndexOf(";K");
                string value = kpos < 0 ? null : line.Substring(kpos + 2);
                int x = 0;
                foreach (string field in (kpos < 0 ? line : line.Substring(0, kpos)).Split(';'))
                    if (field.StartsWith("Y"))
                        int.TryParse(field.Substring(1), out y);
                    else if (field.StartsWith("X"))
                        int.TryParse(field.Substring(1), out x);
                if (value == null)
                    continue;
                if (value.Length >= 2 && value.StartsWith("\"") && value.EndsWith("\""))
                    value = value.Substring(1, value.Length - 2);
                if (y == 1)
                    columns[x] = value;
                else if (x == 1)
                {
                    HabProperties row;
                    if (!rows.TryGetValue(value, out row))
                        Add(value, row = new HabProperties());
                    slkRows[y] = row;
                }
                HabProperties target;
                string column;
                if (y > 1 && slkRows.TryGetValue(y, out target) && columns.TryGetValue(x, out column))
                    target[column] = value;
            }
        }

        public IEnumerator<HabProperties> GetEnumerator()
        {
            return rows.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
