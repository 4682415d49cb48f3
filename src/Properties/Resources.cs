using System.Drawing;
using System.Reflection;

namespace DotaHIT.Properties
{
    /// <summary>
    /// Resources embedded in the assembly.
    /// </summary>
    public class Resources
    {
        /// <summary>
        /// The icon of hero build files (.dhb). A blank placeholder: the art is missing.
        /// </summary>
        public static Icon HeroBuild
        {
            get { return new Icon(Assembly.GetExecutingAssembly().GetManifestResourceStream("DotaHIT.Properties.HeroBuild.ico")); }
        }
    }
}
