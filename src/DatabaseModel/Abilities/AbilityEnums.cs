using System;

namespace DotaHIT.DatabaseModel.Abilities
{
    [Flags]
    public enum AbilityState
    {
        None = 0,
        Passive = 1,
        TriggersByChance = 2
    }

    [Flags]
    public enum AbilitySpecs
    {
        None = 0,
        IsAura = 1
    }

    public enum AbilityMatchType
    {
        /// <summary>
        /// Shares at least one flag.
        /// </summary>
        Intersects
    }

    /// <summary>
    /// The words of an ability's targs, and a unit's relation to the ability's owner.
    /// </summary>
    [Flags]
    public enum TargetType
    {
        None = 0,
        Air = 1,
        Ground = 2,
        Self = 4,
        Friend = 8,
        Ally = 16,
        Allies = 32,
        Vuln = 64,
        Invu = 128
    }
}
