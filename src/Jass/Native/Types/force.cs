using System.Collections.Generic;
using DotaHIT.Jass.Native.Events;

namespace DotaHIT.Jass.Native.Types
{
    /// <summary>
    /// A set of players.
    /// </summary>
    public class force : agent
    {
        public readonly List<player> players = new List<player>();

        /// <summary>
        /// Adds every other player toward whom the given player is not passive (allied).
        /// </summary>
        public void enumEnemies(player whichPlayer, boolexpr filter)
        {
            foreach (player other in player.players)
                if (other != whichPlayer && !whichPlayer.getAlliance(other, alliancetype.ALLIANCE_PASSIVE) && !players.Contains(other))
                    players.Add(other);
        }
    }
}
