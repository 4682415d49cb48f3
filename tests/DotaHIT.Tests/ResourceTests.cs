/*
 * Checks the resource layer against the test archives that the constructor opens: merged data
 * tables, file and image lookup across the map and base archives, archive handling, cached
 * regexes, map and editor strings, unit sounds, settings and file-type registration. Most tests go
 * through the shared DHRC.Default and DHRC.Base objects, so their Assert.Same checks test caches
 * that outlive a single call. The sound and registration tests first point ALSA output and the
 * Mono registry at files under TestArchives.Folder through environment variables, so what they
 * write can be read back and compared.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DotaHIT.Core.Resources;
using DotaHIT.Core.Resources.Media;
using FileExtensionWrapper;
using Xunit;

namespace DotaHIT.Tests
{
    public class ResourceTests
    {
        public ResourceTests()
        {
            // xUnit builds a new instance for every test, so the archives are opened before each
            // test and not once per class.
            TestArchives.Open();
        }

        [Fact]
        public void MergedTablesTakeTheMapsRowsOverTheBaseOnes()
        {
            HabPropertiesCollection unitData = DHRC.Default.GetMergedFiles("Units\\UnitData.slk");
            // The merged table answers rows from the map and the base table alike, and a row
            // present in both gives the map's fields. A missing row gives null from the indexer
            // but an empty string from GetStringValue, so a caller can read a field without
            // checking the row first.
            Assert.Equal(150, unitData["Hpal"].GetIntValue("points"));
            Assert.Equal(5, unitData["hfoo"].GetIntValue("points"));
            Assert.Equal(200, unitData["H000"].GetIntValue("points"));
            Assert.Null(unitData["nope"]);
            Assert.Equal("", unitData.GetStringValue("nope", "points"));
            // A second call for the same path returns the same object, so the merge runs once and
            // is then cached.
            Assert.Same(unitData, DHRC.Default.GetMergedFiles("Units\\UnitData.slk"));
            // UnitSlkDatabase is indexed first by table name and then by row and column.
            Assert.Equal("units\\human\\HeroPaladin\\HeroPaladin", DHMpqDatabase.UnitSlkDatabase["UnitUI"]["Hpal", "file"]);
        }

        [Fact]
        public void GetFileSearchesTheMapThenTheBaseAndCachesAMissingFile()
        {
            // war3map.wts is found in the map's archive. UnitUI.slk, written with forward slashes,
            // is found through Default in Base's archive, so Default falls back to the base
            // archives and accepts either slash.
            Assert.Equal(DHRC.Default.mpqCollection[TestArchives.MapPath], DHRC.Default.GetFile("war3map.wts").Archive);
            Assert.Equal(DHRC.Base.mpqCollection[TestArchives.BasePath], DHRC.Default.GetFile("Units/UnitUI.slk").Archive);
            // A missing file gives a DHMpqFile with IsNull true and an empty stream rather than
            // null. The same object comes back on the next lookup, so misses are cached too.
            DHMpqFile missing = DHRC.Default.GetFile("no\\such.file");
            Assert.True(missing.IsNull);
            Assert.Equal(0, missing.GetStream().Length);
            Assert.Same(missing, DHRC.Default.GetFile("no\\such.file"));
        }

        [Fact]
        public void ArchivesOpenOnceCloseAndKeepHigherPrioritiesFirst()
        {
            // A separate DHRC keeps this test's opening and closing away from the shared Default.
            DHRC rc = new DHRC(false);
            DHMpqArchive map = rc.OpenArchive(TestArchives.MapPath, 1);
            // Reopening a path that is already open, here without a priority, returns the archive
            // already open.
            Assert.Same(map, rc.OpenArchive(TestArchives.MapPath));
            DHMpqArchive base_ = rc.OpenArchive(TestArchives.BasePath, 5);
            // mpqCollection keeps higher priorities first: base at 5 comes before map at 1,
            // although base was opened later.
            Assert.Equal(new[] { base_, map }, rc.mpqCollection);
            // A missing file and a file that is not an archive both give an archive with IsNull
            // true, and neither is added, so the count stays 2.
            Assert.True(rc.OpenArchive(Path.Combine(TestArchives.Folder, "missing.mpq")).IsNull);
            Assert.True(rc.OpenArchive(Path.Combine(TestArchives.Folder, "map/war3map.wts")).IsNull);
            Assert.Equal(2, rc.mpqCollection.Count);
            // UnitUI.slk is found while the base archive is open, and after CloseArchive and Reset
            // it is no longer found.
            Assert.False(rc.GetFile("Units\\UnitUI.slk").IsNull);
            rc.CloseArchive(TestArchives.BasePath);
            rc.Reset();
            Assert.True(rc.GetFile("Units\\UnitUI.slk").IsNull);
            rc.Clear();
            Assert.Empty(rc.mpqCollection);
        }

        [Fact]
        public void ImagesDecodeToTheirPixels()
        {
            // The bitmap asked for as Test.tga is the same object later returned for Test.blp, so
            // both names give one cached bitmap. Each pixel keeps its own alpha: 255, 128, 64 and
            // 0.
            Bitmap blp = DHRC.Default.GetImage("Textures\\Test.tga");
            Assert.Equal(Color.FromArgb(255, 255, 0, 0), blp.GetPixel(0, 0));
            Assert.Equal(Color.FromArgb(128, 0, 255, 0), blp.GetPixel(1, 0));
            Assert.Equal(Color.FromArgb(64, 0, 0, 255), blp.GetPixel(0, 1));
            Assert.Equal(Color.FromArgb(0, 255, 255, 255), blp.GetPixel(1, 1));
            Assert.Same(blp, DHRC.Default.GetImage("Textures\\Test.blp"));
            // A missing image gives null, not the IsNull object that GetFile returns.
            Assert.Null(DHRC.Default.GetImage("Textures\\None.blp"));
            Assert.False(DHRC.Base.GetImageFile("Textures\\Test").IsNull);

            Bitmap tga = DHRC.Default.GetTgaImage("Textures\\Other.tga");
            // FromArgb with three values sets alpha to 255, so these pixels are opaque. ToArgb
            // compares only the 32-bit colour values.
            Assert.Equal(Color.FromArgb(255, 0, 0).ToArgb(), tga.GetPixel(0, 0).ToArgb());
            Assert.Equal(Color.FromArgb(0, 255, 0).ToArgb(), tga.GetPixel(1, 0).ToArgb());
            Assert.Equal(Color.FromArgb(0, 0, 255).ToArgb(), tga.GetPixel(0, 1).ToArgb());
            Assert.Null(DHRC.Default.GetTgaImage("Textures\\None.tga"));
        }

        [Fact]
        public void RegexesAreCachedByPattern()
        {
            Assert.Same(DHRC.GetRegex("a+b"), DHRC.GetRegex("a+b"));
            // With these two flags the upper-case X1 matches the lower-case pattern, so this
            // combination ignores case.
            Assert.Matches(DHRC.GetRegex("^x\\d$", false, false), "X1");
        }

        [Fact]
        public void TriggerStringsComeFromTheMap()
        {
            Assert.Equal("Hello", DHSTRINGS.GetTriggerString("TRIGSTR_001"));
            // A multi-line entry comes back joined with Environment.NewLine, and an unknown key
            // comes back unchanged.
            Assert.Equal("Two" + Environment.NewLine + "lines", DHSTRINGS.GetTriggerString("TRIGSTR_002"));
            Assert.Equal("TRIGSTR_999", DHSTRINGS.GetTriggerString("TRIGSTR_999"));
        }

        [Fact]
        public void EditorStringsNameAbilityFields()
        {
            Assert.Equal("Cooldown", DHSTRINGS.GetWEAbilityStatsString("Cool"));
            // A field missing from the editor strings gives null.
            Assert.Null(DHSTRINGS.GetWEAbilityStatsString("Nothing"));
            Assert.Equal("Chance to Critical Strike", DHSTRINGS.GetWEAbilityDataString("A001", "DataA1"));
            // A001 resolves its field name with no flag. AOcr resolves it only when the third
            // argument is true, and the unknown XXXX gives the raw field name back even then.
            Assert.Equal("DataA1", DHSTRINGS.GetWEAbilityDataString("AOcr", "DataA1"));
            Assert.Equal("Chance to Critical Strike", DHSTRINGS.GetWEAbilityDataString("AOcr", "DataA1", true));
            Assert.Equal("DataA1", DHSTRINGS.GetWEAbilityDataString("AOcr", "DataA1", false));
            Assert.Equal("DataB1", DHSTRINGS.GetWEAbilityDataString("XXXX", "DataB1", true));
        }

        [Fact]
        public void TextHelpersFollowTheEditor()
        {
            // The PASBTN prefix becomes DISBTN and the last folder becomes CommandButtonsDisabled.
            // The Replace lets the check pass whichever slash the helper writes.
            Assert.Equal("A\\B\\CommandButtonsDisabled\\DISBTNX.blp", DHSTRINGS.GetDisabledTextureString("A\\B\\C\\PASBTNX.blp").Replace('/', '\\'));
            // Colour codes, that is |c with eight hex digits and |r, are removed and the text
            // between them is kept.
            Assert.Equal("Red and plain", DHSTRINGS.GetUntaggedString("|cffff0000Red|r and plain"));
        }

        [Fact]
        public void UnitSoundsPlayTheirWavOnTheSoundDevice()
        {
            string output = Path.Combine(TestArchives.Folder, "sound.raw");
            Environment.SetEnvironmentVariable("ALSA_OUTPUT_FILE", output);
            // The asound.conf under stubs, listed after the system configuration, is expected to
            // send playback into the file named by ALSA_OUTPUT_FILE, so the played samples can be
            // compared byte for byte.
            Environment.SetEnvironmentVariable("ALSA_CONFIG_PATH", "/usr/share/alsa/alsa.conf:" + Path.Combine(TestArchives.RepositoryFolder, "stubs/asound.conf"));
            DHMULTIMEDIA.PlayUnitSound("Hpal", UnitAckSounds.What);
            Assert.Equal(TestArchives.WhatSamples, ReadWhenWritten(output, TestArchives.WhatSamples.Length));
            // The file is deleted between plays so that the next wait sees only the new sound.
            File.Delete(output);
            DHMULTIMEDIA.PlayUnitSound("Hpal", AnimSounds.Death);
            Assert.Equal(TestArchives.DeathSamples, ReadWhenWritten(output, TestArchives.DeathSamples.Length));
            File.Delete(output);
            // The extra true argument is expected to play the same What sound.
            DHMULTIMEDIA.PlayUnitSound("Hpal", UnitAckSounds.What, true);
            Assert.Equal(TestArchives.WhatSamples, ReadWhenWritten(output, TestArchives.WhatSamples.Length));
        }

        /// <summary>
        /// Polls up to 100 times, 50 ms apart (about 5 seconds), forcing a collection and the
        /// pending finalizers on each round. On timeout it still returns whatever is there, so a
        /// short file fails the equality check. A file that was never created makes ReadAllBytes
        /// throw.
        /// </summary>
        static byte[] ReadWhenWritten(string path, int length)
        {
            // The device writes its last samples when it is closed, which the player leaves to
            // the finalizer.
            for (int i = 0; i < 100 && !(File.Exists(path) && new FileInfo(path).Length >= length); i++)
            {
                Thread.Sleep(50);
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            return File.ReadAllBytes(path);
        }

        [Fact]
        public void SettingsAddAnUnknownSectionAndSaveIt()
        {
            // Writing to the unknown section Tests creates it. The saved file is then read into a
            // fresh collection to check that the value reached the disk.
            DHCFG.Items["Tests"]["key"] = "value";
            DHCFG.Save();
            HabPropertiesCollection saved = new HabPropertiesCollection();
            saved.ReadFromFile(DHCFG.FileName);
            Assert.Equal("value", saved.GetStringValue("Tests", "key"));
        }

        [Fact]
        public void FileTypesAreAssociatedAndOnlyThisProgramsVerbsRemoved()
        {
            // Mono's registry emulation is pointed at the test folder, so the ClassesRoot keys
            // these calls create stay there.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(TestArchives.Folder, "registry"));
            // The program path and the document placeholder, each in quotes: the same form
            // SetApplication writes.
            string command = "\"" + Application.ExecutablePath + "\" \"%1\"";
            // Another program's open verb on .w3g lets the test check that removal leaves alone
            // the verbs this program did not write.
            new FileExtension(".w3g").Starter.Shell.Open.SetApplication("/other/program");

            DHFILE.AssociateFileTypes(new List<string> { ".w3x", ".dhb" });
            Assert.Equal(command, new FileExtension(".w3x").Starter.Shell.Open.Command);
            Assert.True(File.Exists(new FileExtension(".dhb").Starter.IconFileName));

            // An empty list removes the earlier associations: the open command key is gone and the
            // icon value is left empty.
            DHFILE.AssociateFileTypes(new List<string>());
            Assert.Null(new FileExtension(".w3x").Starter.Shell.Open.Command);
            Assert.Equal("", new FileExtension(".dhb").Starter.IconFileName);
            Assert.Equal("\"/other/program\" \"%1\"", new FileExtension(".w3g").Starter.Shell.Open.Command);

            // The extra verb is added to the shell of each listed type and removed again when the
            // list is empty.
            DHFILE.RegisterContextMenus(new List<string> { ".w3x" });
            Assert.Equal(command, new FileExtension(".w3x").Starter.Shell["Open with DotA H.I.T."].Command);
            DHFILE.RegisterContextMenus(new List<string>());
            Assert.Null(new FileExtension(".w3x").Starter.Shell["Open with DotA H.I.T."].Command);
        }
    }
}
