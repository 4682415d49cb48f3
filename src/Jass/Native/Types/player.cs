using System;
using System.Collections.Generic;
using DotaHIT.Jass.Native.Events;
using DotaHIT.Jass.Types;

namespace DotaHIT.Jass.Native.Types
{
    public class player : agent
    {
        /// <summary>
        /// Player 0 to 15, there from the start.
        /// </summary>
        public static readonly player[] players = new player[16];

        static player()
        {
            for (int i = 0; i < players.Length; i++)
                players[i] = new player(i);
        }

        private readonly int id;
        private readonly HashSet<KeyValuePair<player, int>> alliances = new HashSet<KeyValuePair<player, int>>();
        private readonly Dictionary<int, int> techMaxAllowed = new Dictionary<int, int>();
        /// <summary>
        /// The units this player owns.
        /// </summary>
        public readonly List<unit> units = new List<unit>();

        public string name;
        public int team;
        public int Gold, lumber, foodUsed, observer, givesBounty, goldGathered;
        /// <summary>
        /// The controller type, a MAP_CONTROL_ number.
        /// </summary>
        public int pController;

        /// <summary>
        /// A chat line of this player, with {"chatString": the line}.
        /// </summary>
        public event DHJassEventHandler chat;
        /// <summary>
        /// Text shown to this player.
        /// </summary>
        public event Action<string> message;

        private player(int id)
        {
            this.id = id;
        }

        public int get_id()
        {
            return id;
        }

        /// <summary>
        /// Whether this player has the alliance setting (an ALLIANCE_ number) toward the other.
        /// </summary>
        public bool getAlliance(player other, int setting)
        {
            return alliances.Contains(new KeyValuePair<player, int>(other, setting));
        }

        public void setAlliance(player other, int setting, bool value)
        {
            if (value)
                alliances.Add(new KeyValuePair<player, int>(other, setting));
            else
                alliances.Remove(new KeyValuePair<player, int>(other, setting));
        }

        /// <summary>
        /// The number of this player's units of a type, given as its rawcode's integer.
        /// </summary>
        public int getTechCount(int techid)
        {
            string id = new DHJassInt(null, techid).IDValue;
            return units.FindAll(u => u.ID == id).Count;
        }

        /// <summary>
        /// -1 until set.
        /// </summary>
        public int getTechMaxAllowed(int techid)
        {
            int maximum;
            return techMaxAllowed.TryGetValue(techid, out maximum) ? maximum : -1;
        }

        public void setTechMaxAllowed(int techid, int maximum)
        {
            techMaxAllowed[techid] = maximum;
        }

        public void OnChat(string text)
        {
            chat?.Invoke(this, new DHJassEventArgs(new Dictionary<string, object> { { "chatString", text } }));
        }

        public void OnMessage(string text)
        {
            message?.Invoke(text);
        }
    }
}
