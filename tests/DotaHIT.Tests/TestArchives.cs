using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using DotaHIT.Core;
using DotaHIT.Core.Resources;
using DotaHIT.Jass;
using DotaHIT.Jass.Types;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DotaHIT.Tests
{
    /// <summary>
    /// Packs Data/base and Data/map (with a BLP, a TGA and two WAVs made here) into archives with
    /// smpq, once, and opens them as the program does: the base into DHRC.Base, the map into
    /// DHRC.Default.
    /// </summary>
    public static class TestArchives
    {
        public static readonly string RepositoryFolder = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "dotahit-tests-" + Process.GetCurrentProcess().Id);
        public static readonly string MapPath = Path.Combine(Folder, "map.w3x");
        public static readonly string BasePath = Path.Combine(Folder, "base.mpq");
        // One second each: the sound device stand-in writes whole periods only.
        public static readonly byte[] WhatSamples = Enumerable.Range(0, 8000).Select(i => (byte)(i * 7)).ToArray();
        public static readonly byte[] DeathSamples = Enumerable.Range(0, 8000).Select(i => (byte)(i * 3)).ToArray();

        static TestArchives()
        {
            string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
            foreach (string file in Directory.GetFiles(data, "*", SearchOption.AllDirectories))
                Write(Path.Combine(Folder, file.Substring(data.Length + 1)), File.ReadAllBytes(file));
            Write(Path.Combine(Folder, "base/Textures/Test.blp"), Blp());
            Write(Path.Combine(Folder, "map/Textures/Other.tga"), Tga());
            Write(Path.Combine(Folder, "base/Units/Human/HeroPaladin/PaladinWhat1.wav"), Wav(WhatSamples));
            Write(Path.Combine(Folder, "base/Units/Human/HeroPaladin/PaladinDeath.wav"), Wav(DeathSamples));
            Pack(BasePath, Path.Combine(Folder, "base"));
            Pack(MapPath, Path.Combine(Folder, "map"));
            DHRC.Base.OpenArchive(BasePath, 0);
            DHRC.Default.OpenArchive(MapPath);
            DHRC.WakeUpKnow();
        }

        /// <summary>
        /// Forces the archives to be made and opened.
        /// </summary>
        public static void Open()
        {
        }

        /// <summary>
        /// Loads a script and runs its main as the program does; gives the text shown to the local
        /// player meanwhile.
        /// </summary>
        public static List<string> RunScript(string script)
        {
            List<string> shown = new List<string>();
            Action<string> show = shown.Add;
            Current.player.message += show;
            try
            {
                DHJassExecutor.Load(script);
                DHJassExecutor.RunFunction("main");
            }
            finally
            {
                Current.player.message -= show;
            }
            return shown;
        }

        public static DHJassValue Global(string name)
        {
            return (DHJassValue)DHJassExecutor.Globals[name];
        }

        public static DHJassValue Global(string array, int index)
        {
            return ((DHJassArray)DHJassExecutor.Globals[array])[index];
        }

        /// <summary>
        /// What the action writes on standard output.
        /// </summary>
        public static string Printed(Action action)
        {
            TextWriter output = Console.Out;
            StringWriter printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(output);
            }
            return printed.ToString();
        }

        public static void Write(string path, byte[] bytes)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
        }

        /// <summary>
        /// Packs every file under the folder, by its name relative to it.
        /// </summary>
        public static void Pack(string archive, string folder)
        {
            string files = string.Join(" ", Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Select(f => "\"" + f.Substring(folder.Length + 1) + "\""));
            Process smpq = Process.Start(new ProcessStartInfo("smpq", "-c -M 1 -q \"" + archive + "\" " + files) { WorkingDirectory = folder, UseShellExecute = false });
            smpq.WaitForExit();
            Assert.Equal(0, smpq.ExitCode);
        }

        /// <summary>
        /// A 2×2 palette BLP1 with 8 alpha bits: red, green / blue, white, alphas 255, 128, 64, 0.
        /// </summary>
        static byte[] Blp()
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write("BLP1".ToCharArray());
            foreach (int value in new[] { 1, 8, 2, 2, 4, 1 })
                w.Write(value);
            int offset = 28 + 16 * 8 + 256 * 4;
            w.Write(offset);
            w.Write(new byte[15 * 4]);
            w.Write(8);
            w.Write(new byte[15 * 4]);
            byte[] palette = new byte[256 * 4];
            new byte[] { 0, 0, 255, 0, 0, 255, 0, 0, 255, 0, 0, 0, 255, 255, 255, 0 }.CopyTo(palette, 0);
            w.Write(palette);
            w.Write(new byte[] { 0, 1, 2, 3, 255, 128, 64, 0 });
            return ms.ToArray();
        }

        /// <summary>
        /// A 2×2 true-colour 24-bit TGA stored bottom-up: top row red, green; bottom row blue, white.
        /// </summary>
        static byte[] Tga()
        {
            byte[] header = new byte[18];
            header[2] = 2;
            header[12] = 2;
            header[14] = 2;
            header[16] = 24;
            return header.Concat(new byte[] { 255, 0, 0, 255, 255, 255, 0, 0, 255, 0, 255, 0 }).ToArray();
        }

        /// <summary>
        /// An 8-bit mono 8 kHz PCM WAV holding the given samples.
        /// </summary>
        static byte[] Wav(byte[] samples)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter w = new BinaryWriter(ms);
            w.Write("RIFF".ToCharArray());
            w.Write(36 + samples.Length);
            w.Write("WAVEfmt ".ToCharArray());
            w.Write(16);
            w.Write((short)1);
            w.Write((short)1);
            w.Write(8000);
            w.Write(8000);
            w.Write((short)1);
            w.Write((short)8);
            w.Write("data".ToCharArray());
            w.Write(samples.Length);
            w.Write(samples);
            return ms.ToArray();
        }
    }
}
