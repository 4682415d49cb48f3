using DotaHIT.Jass.Native.Types;

namespace DotaHIT.Core
{
    /// <summary>
    /// The state of this session.
    /// </summary>
    public class Current
    {
        public static bool sessionAllowsSounds = true;
        /// <summary>
        /// The local player: Player 0.
        /// </summary>
        public static player player = DotaHIT.Jass.Native.Types.player.players[0];
    }
}
