using System;
using System.Collections.Generic;
using DotaHIT.DatabaseModel.Abilities;
using DotaHIT.DatabaseModel.DataTypes;
using DotaHIT.Jass.Native.Types;

namespace DotaHIT.DatabaseModel.Environment
{
    /// <summary>
    /// Group of units whose aura abilities are applied to one another as buffs.
    /// </summary>
    public class UnitAuraEnvironment : List<unit>
    {
        public UnitAuraEnvironment()
        {
        }

        public UnitAuraEnvironment(int capacity) : base(capacity)
        {
        }

        public UnitAuraEnvironment(IEnumerable<unit> collection) : base(collection)
        {
        }

        public void BeginInteraction()
        {
            foreach (unit u in this)
            {
                // Each unit's own aura is checked against itself too.
                DBABILITIES aur = GetAuras(u);
                foreach (DBABILITY d in aur)
                {
                    foreach (unit au in this)
                    {
                        // Buffs are added without removing earlier ones, so calling this twice
                        // adds each matching aura again.
                        if (d.TargetsMatch(au)) au.Buffs.Add(d);
                    }
                }
            }
        }

        public void EndInteraction()
        {
            // Takes back from every unit of the environment the buffs its members' auras gave.
            foreach (unit u in this)
                foreach (DBABILITY d in GetAuras(u))
                    foreach (unit au in this)
                        au.Buffs.RemoveAll(b => b == d);
        }

        /// <summary>
        /// Only auras that can target the holder or its friends or allies are taken.
        /// </summary>
        private static DBABILITIES GetAuras(unit u)
        {
            return u.acquiredAbilities.GetSpecific(AbilitySpecs.IsAura, AbilityMatchType.Intersects, TargetType.Self | TargetType.Friend | TargetType.Ally | TargetType.Allies);
        }
    }
}
