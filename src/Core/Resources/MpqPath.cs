namespace DotaHIT.Core.Resources
{
    /// <summary>
    /// Names of the files inside a map archive.
    /// </summary>
    public class MpqPath
    {
        public class Editor
        {
            public const string TriggerStrings = "war3map.wts";
        }
    }
}
