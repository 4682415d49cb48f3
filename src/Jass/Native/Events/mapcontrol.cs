namespace DotaHIT.Jass.Native.Events
{
    /// <summary>
    /// common.j's player controller types, each numbered by its place here.
    /// </summary>
    public class mapcontrol
    {
        public static readonly string[] Names =
        {
            "MAP_CONTROL_USER", "MAP_CONTROL_COMPUTER", "MAP_CONTROL_RESCUABLE", "MAP_CONTROL_NEUTRAL",
            "MAP_CONTROL_CREEP", "MAP_CONTROL_NONE"
        };
    }
}
