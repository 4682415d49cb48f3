namespace DotaHIT.Core.Resources.Media
{
    /// <summary>
    /// Kinds of unit acknowledgement sounds; the name follows the sound set's name in UnitAckSounds.slk.
    /// </summary>
    public enum UnitAckSounds
    {
        What,
        Yes,
        YesAttack,
        Ready,
        Pissed,
        Warcry
    }
}
