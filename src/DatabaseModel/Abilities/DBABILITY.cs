using System;
using DotaHIT.Core.Resources;
using DotaHIT.Jass.Native.Events;
using DotaHIT.Jass.Native.Types;

namespace DotaHIT.DatabaseModel.Abilities
{
    /// <summary>
    /// An ability of a unit, read from its AbilityData row. This plain class serves every
    /// ability that has no class of its own, and does nothing.
    /// </summary>
    public class DBABILITY
    {
        /// <summary>
        /// The ability's AbilityData row.
        /// </summary>
        public string Alias;
        public int Level = 1;
        public unit Owner;

        /// <summary>
        /// The base ability code that the class serves; empty on the plain class.
        /// </summary>
        public virtual string codeID
        {
            get { return ""; }
        }

        /// <summary>
        /// A new ability of the same class; args: its alias.
        /// </summary>
        public DBABILITY GetNew(params object[] args)
        {
            DBABILITY ability = (DBABILITY)Activator.CreateInstance(GetType());
            ability.Alias = args.Length > 0 ? args[0] as string : codeID;
            return ability;
        }

        /// <summary>
        /// The chance that the ability triggers when it can.
        /// </summary>
        public virtual double StackChance
        {
            get { return 1; }
        }

        public virtual AbilityState AbilityState
        {
            get { return AbilityState.None; }
        }

        public virtual AbilitySpecs Specs
        {
            get { return AbilitySpecs.None; }
        }

        /// <summary>
        /// Reacts to another ability stacked after this one.
        /// </summary>
        public virtual void Stack(DBABILITY other)
        {
        }

        /// <summary>
        /// Adds this ability's effect to the results.
        /// </summary>
        public virtual void Apply(AbilityResults results)
        {
        }

        public bool CodeIDEquals(string id)
        {
            return string.Equals(codeID, id, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The targs of the ability's level.
        /// </summary>
        public TargetType Targets
        {
            get
            {
                TargetType targets = TargetType.None;
                foreach (string word in GetData("targs" + Level).Split(','))
                {
                    TargetType target;
                    if (Enum.TryParse(word.Trim(), true, out target))
                        targets |= target;
                }
                return targets;
            }
        }

        /// <summary>
        /// Whether the ability's targets for its level take the unit, by its relation to the
        /// ability's owner: itself, or a friend (the same player or one its player is allied with).
        /// </summary>
        public bool TargetsMatch(unit u)
        {
            TargetType relation = TargetType.None;
            if (u == Owner)
                relation = TargetType.Self;
            else if (u.owningPlayer == Owner.owningPlayer || Owner.owningPlayer.getAlliance(u.owningPlayer, alliancetype.ALLIANCE_PASSIVE))
                relation = TargetType.Friend | TargetType.Ally | TargetType.Allies;
            return (Targets & relation) != 0;
        }

        /// <summary>
        /// A column of the ability's AbilityData row; empty when missing.
        /// </summary>
        protected string GetData(string column)
        {
            return DHLOOKUP.hpcAbilityData.GetStringValue(Alias, column);
        }

        /// <summary>
        /// A data field of the ability's level as a number, e.g. letter 'A' at level 1 reads DataA1.
        /// </summary>
        protected double GetData(char letter)
        {
            HabProperties row = DHLOOKUP.hpcAbilityData[Alias];
            return row == null ? 0 : row.GetDoubleValue("Data" + letter + Level);
        }
    }
}
