using System.Collections.Generic;

namespace DotaHIT.Core.Resources
{
    /// <summary>
    /// Tables by short name, each the merged files of that name in DHRC.Default's archives.
    /// </summary>
    public class DHMpqDatabase
    {
        public static readonly DHMpqDatabase UnitSlkDatabase = new DHMpqDatabase(
            "UnitUI", "Units\\UnitUI.slk",
            "UnitData", "Units\\UnitData.slk",
            "UnitBalance", "Units\\UnitBalance.slk",
            "UnitAbilities", "Units\\UnitAbilities.slk");

        public static readonly DHMpqDatabase AbilitySlkDatabase = new DHMpqDatabase(
            "AbilityData", "Units\\AbilityData.slk",
            "MetaData", "Units\\AbilityMetaData.slk");

        public static readonly DHMpqDatabase EditorDatabase = new DHMpqDatabase(
            "Data", "UI\\WorldEditStrings.txt");

        private Dictionary<string, string> files = new Dictionary<string, string>();

        /// <param name="namesAndFiles">Pairs of a table's name and its file.</param>
        private DHMpqDatabase(params string[] namesAndFiles)
        {
            for (int i = 0; i < namesAndFiles.Length; i += 2)
                files.Add(namesAndFiles[i], namesAndFiles[i + 1]);
        }

        public HabPropertiesCollection this[string name]
        {
            get { return DHRC.Default.GetMergedFiles(files[name]); }
        }
    }
}
