namespace DotaHIT.Jass.Native.Events
{
    /// <summary>
    /// common.j's player states, each numbered by its place here.
    /// </summary>
    public class playerstate
    {
        public static readonly string[] Names =
        {
            "PLAYER_STATE_GAME_RESULT", "PLAYER_STATE_RESOURCE_GOLD", "PLAYER_STATE_RESOURCE_LUMBER",
            "PLAYER_STATE_RESOURCE_HERO_TOKENS", "PLAYER_STATE_RESOURCE_FOOD_CAP", "PLAYER_STATE_RESOURCE_FOOD_USED",
            "PLAYER_STATE_FOOD_CAP_CEILING", "PLAYER_STATE_GIVES_BOUNTY", "PLAYER_STATE_ALLIED_VICTORY",
            "PLAYER_STATE_PLACED", "PLAYER_STATE_OBSERVER_ON_DEATH", "PLAYER_STATE_OBSERVER",
            "PLAYER_STATE_UNFOLLOWABLE", "PLAYER_STATE_GOLD_UPKEEP_RATE", "PLAYER_STATE_LUMBER_UPKEEP_RATE",
            "PLAYER_STATE_GOLD_GATHERED", "PLAYER_STATE_LUMBER_GATHERED"
        };

        /// <summary>
        /// The state's name; null for a number that names none.
        /// </summary>
        public static string getName(int state)
        {
            return state >= 0 && state < Names.Length ? Names[state] : null;
        }
    }
}
