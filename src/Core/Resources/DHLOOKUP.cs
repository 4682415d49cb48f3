using System.Collections.Generic;

namespace DotaHIT.Core.Resources
{
    /// <summary>
    /// Lookups built from the tables of the opened archives when first used.
    /// </summary>
    public class DHLOOKUP
    {
        /// <summary>
        /// AbilityData rows by alias, each with its base "code".
        /// </summary>
        public static HabPropertiesCollection hpcAbilityData;
        /// <summary>
        /// The unit name profiles of every race, merged.
        /// </summary>
        public static HabPropertiesCollection hpcUnitProfiles = new HabPropertiesCollection();
        /// <summary>
        /// Metadata ID by "alias,column", e.g. "AHbz,DataA1".
        /// </summary>
        public static Dictionary<string, string> dcAbilityDataMetaNames = new Dictionary<string, string>();

        static DHLOOKUP()
        {
            hpcAbilityData = DHMpqDatabase.AbilitySlkDatabase["AbilityData"];

            foreach (string race in new string[] { "Human", "Orc", "Undead", "NightElf", "Neutral", "Campaign" })
                hpcUnitProfiles.Merge(DHRC.Default.GetMergedFiles("Units\\" + race + "UnitStrings.txt"));

            HabPropertiesCollection hpcMetaData = DHMpqDatabase.AbilitySlkDatabase["MetaData"];
            foreach (HabProperties ability in hpcAbilityData)
            {
                string code = ability.GetStringValue("code");
                int levels = ability.GetIntValue("levels");
                foreach (HabProperties meta in hpcMetaData)
                {
                    if (!new List<string>(meta.GetStringValue("useSpecific").Split(',')).Contains(code))
                        continue;
                    int data = meta.GetIntValue("data");
                    string column = meta.GetStringValue("field") + (data > 0 ? ((char)('A' + data - 1)).ToString() : "");
                    for (int level = 1; level <= levels; level++)
                        dcAbilityDataMetaNames[ability.name + "," + column + level] = meta.name;
                }
            }
        }
    }
}
