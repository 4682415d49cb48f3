using System;
using System.Collections.Generic;
using System.Globalization;

namespace DotaHIT.Core.Resources
{
    /// <summary>
    /// One row of a table or one section of a profile file: values by key, the key's case ignored.
    /// </summary>
    public class HabProperties : Dictionary<string, object>
    {
        public string name;

        public HabProperties() : base(StringComparer.OrdinalIgnoreCase)
        {
        }

        public HabProperties(string name) : this()
        {
            this.name = name;
        }

        /// <summary>
        /// A missing key reads as null; writing adds or replaces the value.
        /// </summary>
        public new object this[string key]
        {
            get
            {
                object value;
                TryGetValue(key, out value);
                return value;
            }
            set
            {
                base[key] = value;
            }
        }

        /// <summary>
        /// Adds the other's keys that are missing here; values already here are kept.
        /// </summary>
        public void Merge(HabProperties other)
        {
            foreach (KeyValuePair<string, object> kvp in other)
                if (!ContainsKey(kvp.Key))
                    Add(kvp.Key, kvp.Value);
        }

        public object GetValue(string key)
        {
            return this[key];
        }

        public string GetStringValue(string key)
        {
            object value = this[key];
            return value == null ? "" : value.ToString();
        }

        /// <summary>
        /// The value as a whole number (a fraction is truncated); 0 when missing or not a number.
        /// </summary>
        public int GetIntValue(string key)
        {
            return (int)GetDoubleValue(key);
        }

        /// <summary>
        /// The value as a number, written in the invariant format of the tables; 0 when missing or
        /// not a number.
        /// </summary>
        public double GetDoubleValue(string key)
        {
            double value;
            if (double.TryParse(GetStringValue(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                return value;
            return 0;
        }
    }
}
