/*
 * Registers or removes Windows shell entries for the three known extensions. Each extension in the
 * caller's list gets this executable as its open command or as an extra context-menu verb. Each
 * extension not in the list has those entries taken off again. For .dhb, an icon is written to the
 * local app data folder when associating and deleted when not. Any exception is caught once around
 * the whole loop and shown in a message box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using FileExtensionWrapper;

namespace DotaHIT.Core.Resources
{
    public class DHFILE
    {
        public static string[] KnownFileTypes = new string[]{ ".w3x" , ".dhb", ".w3g" };

        /// <summary>
        /// fileTypes names the extensions to associate, matched case-sensitively against
        /// KnownFileTypes; every known extension not in it is unassociated, so an empty list clears
        /// all three.
        /// </summary>
        public static void AssociateFileTypes(List<string> fileTypes)
        {
            try
            {
                foreach (string ext in KnownFileTypes)
                {
                    FileExtension current = new FileExtension(ext);
                    if (fileTypes.Contains(ext))
                    {
                        current.Starter.Shell.Open.SetApplication(Application.ExecutablePath);
                        if (ext == ".dhb")
                        {
                            string iconpath = Application.LocalUserAppDataPath + @"\herobuild.ico";
                            if (!File.Exists(iconpath))
                            {
                                // The icon is written only when no file exists yet; an existing
                                // file at that path is reused as it stands.
                                Stream iconfile = File.Create(iconpath);
                                DotaHIT.Properties.Resources.HeroBuild.Save(iconfile);
                                iconfile.Close();
                            }
                            current.Starter.IconFileName = iconpath;
                        }
                    }
                    else
                    {
                        // A missing command becomes an empty string so the parsing below gives an
                        // empty name that matches no executable.
                        string currentAssociation = current.Starter.Shell.Open.Command ?? "";
                        // Keeps only the executable path, quoted or not, up to the next quote and
                        // compares file names without extension, so a copy run from another folder
                        // still counts as this tool.
                        currentAssociation = Path.GetFileNameWithoutExtension(currentAssociation.TrimStart('"').Split('"')[0]);
                        if (currentAssociation == Path.GetFileNameWithoutExtension(Application.ExecutablePath))
                        {
                            // The shell key is made writable before its "open" subkey tree is
                            // deleted.
                            current.Starter.Shell.Writable = true;
                            current.Starter.Shell.RegistryKey.DeleteSubKeyTree("open");
                        }
                        if (ext == ".dhb")
                        {
                            string iconpath = Application.LocalUserAppDataPath + @"\herobuild.ico";
                            // The icon is removed and cleared whenever .dhb is not chosen, even if
                            // its open command belonged to another program.
                            if(File.Exists(iconpath))
                                File.Delete(iconpath);
                            current.Starter.IconFileName = "";                            
                        }
                    }
                }                 
            }
            catch (Exception ex)
            {
                // One exception ends the loop, so extensions after the failing one are left as
                // they were.
                MessageBox.Show("Unable to register file type associations.\n The error message is: " + ex.Message);
            }
        }

        public static void RegisterContextMenus(List<string> fileTypes)
        {
            try
            {
                foreach (string ext in KnownFileTypes)
                {
                    FileExtension current = new FileExtension(ext);
                    if (fileTypes.Contains(ext))
                    {
                        current.Starter.Shell["Open with DotA H.I.T."].SetApplication(Application.ExecutablePath);
                    }
                    else
                    {
                        // The verb subkey is looked up case-insensitively first, because
                        // RegistryKey.DeleteSubKeyTree throws when the named subkey does not
                        // exist.
                        if(current.Starter.Shell.RegistryKey != null && new List<string>(current.Starter.Shell.RegistryKey.GetSubKeyNames()).Exists(name => string.Equals(name, "Open with DotA H.I.T.", StringComparison.OrdinalIgnoreCase)))
                        {
                            current.Starter.Shell.Writable = true;
                            current.Starter.Shell.RegistryKey.DeleteSubKeyTree("Open with DotA H.I.T.");
                        }                           
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unable to register context menus.\n The error message is: " + ex.Message);
            }
        }
    }
}
