/*
 * Turns raw data keys into display text. Trigger strings are read lazily from the editor's trigger
 * strings file and stored under TRIGSTR keys. Ability fields are resolved through the ability
 * metadata table to editor WorldEditStrings entries. Two helpers derive a disabled icon path and
 * strip color tags from text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using DotaHIT.DatabaseModel.DataTypes;

namespace DotaHIT.Core.Resources
{
    public class DHSTRINGS
    {
        private static HabProperties hpsTriggerStrings;

        /// <summary>
        /// Parses blocks of the form "STRING n", then any lines up to one that is exactly "{", then
        /// body lines up to one that is exactly "}".
        /// </summary>
        private static HabProperties LoadTriggerStrings()
        {
            HabProperties result = new HabProperties();
			DHMpqFile triggerstringsFile = DHRC.Default.GetFile(MpqPath.Editor.TriggerStrings);
			MemoryStream triggerstringsStream = triggerstringsFile.GetStream();
            string line;
			using (StreamReader reader = new StreamReader(triggerstringsStream, Encoding.UTF8))
			{
				while (!reader.EndOfStream)
				{
					line = reader.ReadLine();
					if (line.StartsWith("STRING"))
					{
						// Substring(7) skips "STRING " to leave the number; ids longer than three
						// digits keep all digits, so "STRING 1234" becomes "TRIGSTR_1234".
						string name = line.Substring(7);
						while (reader.ReadLine() != "{")
						{ }
						string val = "";
						// Body lines are joined with Environment.NewLine and no trailing line
						// break; an empty body stores "".
						while ((line = reader.ReadLine()) != "}")
							val += val.Length > 0 ? Environment.NewLine + line : line;
						// Stored under "TRIGSTR_" plus the id padded to three digits, the form the
						// map data uses ("STRING 1" is "TRIGSTR_001").
						result.Add("TRIGSTR_" + int.Parse(name).ToString("000"), val);
					}
				}
			}
            return result;
        }
        public static string GetTriggerString(string id)
        {
            // The file is parsed once, on the first call, and kept for the rest of the run.
            if (hpsTriggerStrings == null)
                hpsTriggerStrings = LoadTriggerStrings();
            object val;
            if(hpsTriggerStrings.TryGetValue(id, out val))
                return val as string;
            // An unknown id is returned unchanged, so callers show the raw key instead of null.
            return id;
        }

        public static string GetWEAbilityStatsString(string fieldname)
        {
            HabPropertiesCollection hpcAbilityMetaData = DHMpqDatabase.AbilitySlkDatabase["MetaData"];
            // Linear scan that uses the first metadata row whose "field" matches.
            foreach (HabProperties p in hpcAbilityMetaData)
                if (p.GetStringValue("field") == fieldname)
                {
                    string weStringKey = p.GetStringValue("displayName");
                    return DHMpqDatabase.EditorDatabase["Data"]["WorldEditStrings", weStringKey]?.ToString() ?? "";
                }
            // Null means no metadata row has this field, while "" above means the row exists but
            // its editor string is missing.
            return null;
        }
        /// <summary>
        /// Gets the display string that the editor shows for the given ability data field.
        /// </summary>
        public static string GetWEAbilityDataString(string abilityID, string datafield)
        {
            HabPropertiesCollection hpcAbilityMetaData = DHMpqDatabase.AbilitySlkDatabase["MetaData"];
            // The lookup key joins id and field with a comma, for example "A001" and "Data1" give
            // "A001,Data1".
            string key = abilityID + "," + datafield;
            string metaname;
            if (DHLOOKUP.dcAbilityDataMetaNames.TryGetValue(key, out metaname))
            {
                HabProperties p;
                if(!hpcAbilityMetaData.TryGetValue(metaname, out p))
                    return datafield;
                string weStringKey = p.GetStringValue("displayName");
                return DHMpqDatabase.EditorDatabase["Data"]["WorldEditStrings", weStringKey]?.ToString() ?? "";
            }
            else
                return datafield;
        }

        /// <summary>
        /// Same lookup as the two-argument overload, but after a first miss it may retry once with
        /// another ability id.
        /// </summary>
        public static string GetWEAbilityDataString(string abilityID, string datafield, bool tryAliasOnFail)
        {
            HabPropertiesCollection hpcAbilityMetaData = DHMpqDatabase.AbilitySlkDatabase["MetaData"];
            string key = null;  
            bool alreadyTried = false;
            bool passed = false; 
            
            // if 2 tries, bypass;
            do
            {
                key = abilityID + "," + datafield;
                string metaname;
                if (DHLOOKUP.dcAbilityDataMetaNames.TryGetValue(key, out metaname))
                {
                    HabProperties p;
                    if (!hpcAbilityMetaData.TryGetValue(metaname, out p))
                        return datafield;
                    string weStringKey = p.GetStringValue("displayName");
                    return DHMpqDatabase.EditorDatabase["Data"]["WorldEditStrings", weStringKey]?.ToString() ?? "";
                }
                else
                {
                    if (!alreadyTried && tryAliasOnFail)
                    {
                        //try to convert (ID -> NAME) or (NAME -> ID);
                        alreadyTried = true;
                        // Looks for a row whose "code" equals the id and, if one is found, retries
                        // with that row's name; if none matches, the id is unchanged and the
                        // second miss ends the loop.
                        foreach (HabProperties p in DHLOOKUP.hpcAbilityData)
                            if ((p["code"] as string) == abilityID)
                            {
                                abilityID = p.name; // convert;                                    
                                break;
                            }
                    }
                    else
                        passed = true;
                }
            }
            while (!passed);
            // Reached only after every try missed, giving the field name as display text.
            return datafield;
        }
        /// <summary>
        /// WE calculates texture paths this way
        /// </summary>
        /// <param name="enabledTextureString">Path of the enabled texture</param>
        /// <returns>Path of the disabled texture</returns>
        public static string GetDisabledTextureString(string enabledTextureString)
        {
            // Goes up two directory levels. For example, "A\B\C\BTNX.blp" becomes
            // "A\B\CommandButtonsDisabled\DISBTNX.blp".
            string fileDirectory = Path.GetDirectoryName(Path.GetDirectoryName(enabledTextureString));
            string filename = Path.GetFileName(enabledTextureString);
            // "PASBTN" in the name becomes "BTN", so a passive icon "PASBTNX.blp" gets the
            // disabled name "DISBTNX.blp".
            return fileDirectory + @"\CommandButtonsDisabled\DIS" + filename.Replace("PASBTN", "BTN");
        }

        public static string GetUntaggedString(string taggedString)
        {
            int pos;
            while ((pos = taggedString.IndexOf("|c")) != -1)
            {
                // Each "|c" is removed with the eight characters after it, and every "|r" is then
                // dropped, so "|cffff0000Red|r" becomes "Red"; the match is case-sensitive.
                taggedString = taggedString.Remove(pos, 10);
            }
            return taggedString.Replace("|r","");
        }
    }
}
