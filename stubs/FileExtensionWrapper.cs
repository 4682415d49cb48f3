// Stand-in for the FileExtensionWrapper library: file associations (HKCR\<.ext>, its class key, shell verbs, DefaultIcon) over Microsoft.Win32.Registry.ClassesRoot.
using Microsoft.Win32;

namespace FileExtensionWrapper
{
    public class FileExtension
    {
        public readonly string Extension;
        public readonly FileStarter Starter;

        public FileExtension(string ext)
        {
            Extension = ext;
            string className;
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(ext))
            {
                className = key.GetValue("") as string;
                if (string.IsNullOrEmpty(className))
                {
                    className = ext.TrimStart('.') + "file";
                    key.SetValue("", className);
                }
            }
            Starter = new FileStarter(className);
        }
    }

    public class FileStarter
    {
        public readonly string ClassName;
        public readonly ShellCommands Shell;

        public FileStarter(string className)
        {
            ClassName = className;
            Shell = new ShellCommands(className);
        }

        public string IconFileName
        {
            get
            {
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(ClassName + "\\DefaultIcon"))
                    return key == null ? null : key.GetValue("") as string;
            }
            set
            {
                using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(ClassName + "\\DefaultIcon"))
                    key.SetValue("", value ?? "");
            }
        }
    }

    public class ShellCommands
    {
        readonly string path; // class name + "\shell"
        bool writable;
        RegistryKey key;

        public ShellCommands(string className)
        {
            path = className + "\\shell";
        }

        public bool Writable
        {
            get { return writable; }
            set
            {
                if (value == writable) return;
                writable = value;
                if (key != null) { key.Close(); key = null; }
            }
        }

        /// <summary>The class's shell key (writable only when Writable is true); null when it does not exist.</summary>
        public RegistryKey RegistryKey
        {
            get
            {
                if (key == null)
                    key = Registry.ClassesRoot.OpenSubKey(path, writable);
                return key;
            }
        }

        public ShellVerb Open { get { return this["open"]; } }

        public ShellVerb this[string verb] { get { return new ShellVerb(path + "\\" + verb); } }
    }

    public class ShellVerb
    {
        readonly string path; // ...\shell\<verb>

        public ShellVerb(string path)
        {
            this.path = path;
        }

        public string Command
        {
            get
            {
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(path + "\\command"))
                    return key == null ? null : key.GetValue("") as string;
            }
        }

        public void SetApplication(string exe)
        {
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey(path + "\\command"))
                key.SetValue("", "\"" + exe + "\" \"%1\"");
        }
    }
}
