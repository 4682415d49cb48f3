namespace DotaHIT.Jass.Native.Events
{
    /// <summary>
    /// common.j's unit states, each numbered by its place here.
    /// </summary>
    public class unitstate
    {
        public static readonly string[] Names = { "UNIT_STATE_LIFE", "UNIT_STATE_MAX_LIFE", "UNIT_STATE_MANA", "UNIT_STATE_MAX_MANA" };

        /// <summary>
        /// The state's name; null for a number that names none.
        /// </summary>
        public static string getName(int state)
        {
            return state >= 0 && state < Names.Length ? Names[state] : null;
        }
    }
}
