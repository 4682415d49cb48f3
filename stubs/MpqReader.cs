// Stand-in for the MpqReader library: reads files from MPQ archives through StormLib (libstorm.so.9).
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace MpqReader
{
    public struct MpqHash
    {
        internal string Name; // name as StormLib wants it (backslashes)

        public bool IsValid { get { return Name != null; } }
    }

    public class MpqArchive : IDisposable
    {
        const string Lib = "libstorm.so.9";

        [DllImport(Lib)] [return: MarshalAs(UnmanagedType.I1)]
        static extern bool SFileOpenArchive(string name, uint priority, uint flags, out IntPtr mpq);
        [DllImport(Lib)] [return: MarshalAs(UnmanagedType.I1)]
        static extern bool SFileCloseArchive(IntPtr mpq);
        [DllImport(Lib)] [return: MarshalAs(UnmanagedType.I1)]
        static extern bool SFileHasFile(IntPtr mpq, string name);
        [DllImport(Lib)] [return: MarshalAs(UnmanagedType.I1)]
        static extern bool SFileOpenFileEx(IntPtr mpq, string name, uint scope, out IntPtr file);
        [DllImport(Lib)]
        static extern uint SFileGetFileSize(IntPtr file, out uint high);
        [DllImport(Lib)] [return: MarshalAs(UnmanagedType.I1)]
        static extern bool SFileReadFile(IntPtr file, byte[] buf, uint toRead, out uint read, IntPtr overlapped);
        [DllImport(Lib)] [return: MarshalAs(UnmanagedType.I1)]
        static extern bool SFileCloseFile(IntPtr file);

        IntPtr handle;

        public MpqArchive(string fileName, uint priority)
        {
            // StormLib closes descriptor 0 (standard input) when the file is missing, so a
            // missing file is refused before it is asked.
            if (!File.Exists(fileName) || !SFileOpenArchive(fileName, priority, 0x100, out handle))
            {
                handle = IntPtr.Zero;
                throw new IOException("Cannot open MPQ archive: " + fileName);
            }
        }

        static string Normalize(string name)
        {
            return name.Replace('/', '\\').Replace("\\\\", "\\");
        }

        public MpqHash GetHashEntry(string fileName)
        {
            MpqHash hash = new MpqHash();
            string name = Normalize(fileName);
            if (handle != IntPtr.Zero && SFileHasFile(handle, name))
                hash.Name = name;
            return hash;
        }

        public byte[] ReadFile(MpqHash hash)
        {
            if (!hash.IsValid || handle == IntPtr.Zero)
                throw new FileNotFoundException("File not in archive");
            IntPtr file;
            if (!SFileOpenFileEx(handle, hash.Name, 0, out file))
                throw new IOException("Cannot open file in archive: " + hash.Name);
            try
            {
                uint high;
                uint size = SFileGetFileSize(file, out high);
                if (size == 0xFFFFFFFF)
                    throw new IOException("Cannot get size of file in archive: " + hash.Name);
                byte[] data = new byte[size];
                uint read = 0;
                if (size > 0 && !SFileReadFile(file, data, size, out read, IntPtr.Zero) || read != size)
                    throw new IOException("Cannot read file in archive: " + hash.Name);
                return data;
            }
            finally
            {
                SFileCloseFile(file);
            }
        }

        public void Close()
        {
            if (handle != IntPtr.Zero)
            {
                SFileCloseArchive(handle);
                handle = IntPtr.Zero;
            }
        }

        public void Dispose()
        {
            Close();
        }
    }
}
