/*
 * Plays unit sounds from the game data. Each overload finds the unit's UI row and builds a key
 * from a name in that row plus the requested enum member's name. It looks that key up in the
 * merged sound tables and joins DirectoryBase with one entry from FileNames. The file is then
 * fetched from the default resources and handed to one shared asynchronous player. Nothing plays
 * when the session forbids sounds, the unit has no row or the name is empty. Any error in the
 * lookup or playback is swallowed.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DotaHIT.DatabaseModel.DataTypes;
using DotaHIT.Core.Resources.Media;

namespace DotaHIT.Core.Resources
{
	public class DHMULTIMEDIA
	{
		/// <summary>
		/// Stays null if loading failed in the static constructor; later lookups run inside try
		/// blocks, so sounds then simply do not play.
		/// </summary>
		private static HabPropertiesCollection hpcSoundInfo = null;
		private static SoundPlayerEx.SoundPlayerAsync soundPlayer = new SoundPlayerEx.SoundPlayerAsync();
		/// <summary>
		/// Index of the previous random pick, shared by every unit and sound, so the no-repeat
		/// check compares against whatever list played last.
		/// </summary>
		private static int lastRandomSound = -1;
		
		static DHMULTIMEDIA()
		{
			try
			{
				hpcSoundInfo = DHRC.Default.GetMergedFiles("UI\\SoundInfo\\UnitAckSounds.slk");
				hpcSoundInfo.Merge(DHRC.Default.GetMergedFiles("UI\\SoundInfo\\AnimSounds.slk"));				
			}
			catch { Console.WriteLine("Error: Couldn't initialize DHMULTIMEDIA"); }
		}

		public static void PlayUnitSound(string unitID, UnitAckSounds sound)
		{
			if (!Current.sessionAllowsSounds)
				return;
			HabProperties hp;
			if(DHMpqDatabase.UnitSlkDatabase["UnitUI"].TryGetValue(unitID, out hp))
			{
				string soundName = hp.GetValue("unitSound") as string;
				if (string.IsNullOrEmpty(soundName))
					return;
				try
				{
					// The key is the unit's sound name followed by the enum member's name, for
					// example a sound name "Foo" and a member named Bar give "FooBar".
					HabProperties hp2 = hpcSoundInfo[soundName + sound.ToString()];
					if (hp2 != null)
					{
						DBSTRINGCOLLECTION filenameList = new DBSTRINGCOLLECTION(hp2.GetValue("FileNames") as string);
						string chosenFile = Path.Combine(hp2.GetValue("DirectoryBase") as string, filenameList[0]);
						DHMpqFile file = DHRC.Default.GetFile(chosenFile);

						soundPlayer.PlaySound(file.GetStream());
					}
				}
				catch { };
			}
		}

		public static void PlayUnitSound(string unitID, UnitAckSounds sound, bool random)
		{
			if (!Current.sessionAllowsSounds)
				return;
			HabProperties hp;
			if (DHMpqDatabase.UnitSlkDatabase["UnitUI"].TryGetValue(unitID, out hp))
			{
				string soundName = hp.GetValue("unitSound") as string;
				if (string.IsNullOrEmpty(soundName))
					return;
				try
				{
					HabProperties hp2 = hpcSoundInfo[soundName + sound.ToString()];
					if (hp2 != null)
					{
						DBSTRINGCOLLECTION filenameList = new DBSTRINGCOLLECTION(hp2.GetValue("FileNames") as string);
						int randomindex = 0;
						if (random)
						{
							Random randomizer = new Random();
							// With more than one file, indexes are redrawn until one differs from
							// the last pick: with 3 files and lastRandomSound 1, only 0 or 2 is
							// accepted. With one file, index 0 is always used.
							if (filenameList.Size > 1)
								while ((randomindex = randomizer.Next(filenameList.Size)) == lastRandomSound)
								{ }
							else
								randomindex = randomizer.Next(filenameList.Size);
							lastRandomSound = randomindex;
						}
						string chosenFile = Path.Combine(hp2.GetValue("DirectoryBase") as string, filenameList[randomindex]);
						DHMpqFile file = DHRC.Default.GetFile(chosenFile);

						soundPlayer.PlaySound(file.GetStream());
					}
				}
				catch { };
			}
		}

		public static void PlayUnitSound(string unitID, AnimSounds sound)
		{
			if (!Current.sessionAllowsSounds)
				return;
			HabProperties hp;
			if (DHMpqDatabase.UnitSlkDatabase["UnitUI"].TryGetValue(unitID, out hp))
			{
				string mpqmodelfile = hp.GetValue("file") as string;
				if (string.IsNullOrEmpty(mpqmodelfile))
					return;
				try
				{
					// Path.GetFileName keeps the extension, so a model path "Units\Foo\Foo.mdl"
					// yields a key starting with "Foo.mdl".
					HabProperties hp2 = hpcSoundInfo[Path.GetFileName(mpqmodelfile) + sound.ToString()];
					if (hp2 != null)
					{
						DBSTRINGCOLLECTION filenameList = new DBSTRINGCOLLECTION(hp2.GetValue("FileNames") as string);
						string chosenFile = Path.Combine(hp2.GetValue("DirectoryBase") as string, filenameList[0]);
						DHMpqFile file = DHRC.Default.GetFile(chosenFile);

						soundPlayer.PlaySound(file.GetStream());
					}
				}
				catch { }
			}
		}
	}
}
