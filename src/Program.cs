using System;
using System.IO;
using System.Text;
using DotaHIT.Core;
using DotaHIT.Core.Resources;
using DotaHIT.Jass;

namespace DotaHIT
{
    public class Program
    {
        /// <summary>
        /// Opens a map and runs its script: each line of standard input is a chat line of the
        /// local player, and text shown to that player is printed, until the input ends.
        /// </summary>
        static int Main(string[] args)
        {
            string war3Folder = DHCFG.Items["Settings"].GetStringValue("Warcraft3Folder");
            if (war3Folder != "")
            {
                // The patch is searched first, then the expansion, then the original game.
                DHRC.Base.OpenArchive(Path.Combine(war3Folder, "war3.mpq"), 0);
                DHRC.Base.OpenArchive(Path.Combine(war3Folder, "War3x.mpq"), 1);
                DHRC.Base.OpenArchive(Path.Combine(war3Folder, "War3Patch.mpq"), 2);
            }

            if (args.Length == 0)
            {
                Console.WriteLine("Usage: DotaHIT.exe <map.w3x>");
                return 1;
            }
            if (DHRC.Default.OpenArchive(args[0]).IsNull)
            {
                Console.WriteLine("Unable to open the map '" + args[0] + "'.");
                return 2;
            }

            DHRC.WakeUpKnow();

            Current.player.message += Console.WriteLine;
            DHMpqFile script = DHRC.Default.GetFile("war3map.j");
            try
            {
                DHJassExecutor.Load(new StreamReader(script.GetStream(), Encoding.UTF8).ReadToEnd());
            }
            catch (FormatException ex)
            {
                Console.WriteLine("Unable to read the map's script: " + ex.Message);
                return 3;
            }
            DHJassExecutor.RunFunction("main");

            string line;
            while ((line = Console.ReadLine()) != null)
                Current.player.OnChat(line);

            DHCFG.Save();
            return 0;
        }
    }
}
