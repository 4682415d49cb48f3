using System.Collections.Generic;
using DotaHIT.Core.Resources;

namespace DotaHIT.DatabaseModel.Abilities
{
    public class DBABILITIES : List<DBABILITY>
    {
        /// <summary>
        /// The abilities whose specs and targets share a flag with the given ones (the only
        /// match type).
        /// </summary>
        public DBABILITIES GetSpecific(AbilitySpecs specs, AbilityMatchType matchType, TargetType targets)
        {
            DBABILITIES result = new DBABILITIES();
            foreach (DBABILITY ability in this)
                if ((ability.Specs & specs) != 0 && (ability.Targets & targets) != 0)
                    result.Add(ability);
            return result;
        }

        /// <summary>
        /// Adds the ability of that alias at that level, as its known class when there is one;
        /// false when it is already here.
        /// </summary>
        public bool AddEx(string id, int level)
        {
            if (Find(id) != null)
                return false;
            DBABILITY ability = DbAbilitiesKnowledge.CreateKnownAbility(id, id) ?? new DBABILITY().GetNew(id);
            ability.Level = level;
            Add(ability);
            return true;
        }

        /// <summary>
        /// Removes the ability of that alias; false when it is not here.
        /// </summary>
        public bool Remove(string id)
        {
            return RemoveAll(ability => ability.Alias == id) > 0;
        }

        public DBABILITY Find(string id)
        {
            return Find(ability => ability.Alias == id);
        }

        /// <summary>
        /// The base code that AbilityData gives for an alias; null when unknown.
        /// </summary>
        public static string GetMetaName(string id)
        {
            HabProperties row = DHLOOKUP.hpcAbilityData[id];
            return row == null ? null : row["code"] as string;
        }
    }
}
