/*
 * Holds the program's settings as named property sections in one static collection, read from a
 * file in the startup folder when the class is first used and written back by Save. The static
 * Items instance gives indexed access to those sections.
 */
using System.Windows.Forms;
using DotaHIT.DatabaseModel.Format;

namespace DotaHIT.Core.Resources
{
    public class DHCFG
    {
        private static string CfgFileName = "dotahit.cfg";
        private static HabPropertiesCollection hpcConfig = new HabPropertiesCollection();
        public static DHCFG Items = new DHCFG();

        public static string FileName
        {
            get
            {
                return CfgFileName;
            }
        }

        /// <summary>
        /// Its body is empty, but calling it runs the static constructor first, so the config file
        /// is loaded before anything else reads it.
        /// </summary>
        public static void WakeUp()
        { }

        static DHCFG()
        {
            CfgFileName = Application.StartupPath + "\\" + CfgFileName;
            
            hpcConfig.ReadFromFile(CfgFileName);
        }
        public static void Save()
        {
            DHFormatter.RefreshFormatForCurrentThread();
            hpcConfig.SaveToFile(CfgFileName);
        }
        public HabProperties this[string name]
        {
            get
            {
                HabProperties hp;
                if (hpcConfig.TryGetValue(name, out hp))
                    return hp;
				else
				{
					// A missing section is created and added, so reading an unknown name never
					// returns null, and the new empty section is written on the next Save.
					hp = new HabProperties();
					hpcConfig.Add(name, hp);
					return hp;
				}
            }
            set
            {
                hpcConfig[name] = value;
            }
        }
        ~DHCFG()
        {
            Save();
        }
    }
}
