namespace DotaHIT.Jass.Native.Events
{
    /// <summary>
    /// common.j's alliance settings, each numbered by its place here.
    /// </summary>
    public class alliancetype
    {
        public const int ALLIANCE_PASSIVE = 0;

        public static readonly string[] Names =
        {
            "ALLIANCE_PASSIVE", "ALLIANCE_HELP_REQUEST", "ALLIANCE_HELP_RESPONSE", "ALLIANCE_SHARED_XP",
            "ALLIANCE_SHARED_SPELLS", "ALLIANCE_SHARED_VISION", "ALLIANCE_SHARED_CONTROL",
            "ALLIANCE_SHARED_ADVANCED_CONTROL", "ALLIANCE_RESCUABLE", "ALLIANCE_SHARED_VISION_FORCED"
        };
    }
}
