/*
 * Models one combination of abilities that took effect together, along with the probability of
 * exactly that combination occurring. Stack first passes a new ability to every ability already
 * held and then appends it, so the order in which abilities are stacked matters. The probability
 * multiplies StackChance for each selected ability and one minus StackChance for each unselected
 * one across the whole collection. GetPossibleCombinations builds one instance per non-empty
 * subset, plus an all-absent entry, and GetResults runs each held ability's Apply over an
 * AbilityResults seeded with the probability.
 */
using DotaHIT.Core;
using DotaHIT.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DotaHIT.DatabaseModel.Abilities
{
    public class StackedAbilities : LinkedList<DBABILITY>
    {
        /// <summary>
        /// Chance of this exact combination; the parameterless and DBABILITIES-only constructors
        /// leave it at zero.
        /// </summary>
        public double probability;

        public StackedAbilities() { }

        public StackedAbilities(DBABILITIES abilities)
        {
            foreach (var ability in abilities)
                Stack(ability);
        }

        public StackedAbilities(StackedAbilities abilities) : base(abilities)
        {
            probability = abilities.probability;
        }

        /// <summary>
        /// Applies stacking in order of given abilities from the first to the last.
        /// </summary>
        public StackedAbilities(List<DBABILITY> selected, DBABILITIES collection)
        {
            probability = 1;
            // For chances 0.3 and 0.5 with only the first selected, probability is 0.3 * (1 - 0.5)
            // = 0.15.
            foreach (var ability in collection)
                if (selected.Contains(ability))
                    probability *= ability.StackChance;
                else
                    probability *= 1 - ability.StackChance;
            foreach (var ability in selected)
                Stack(ability);
        }

        /// <summary>
        /// Same work as the constructor above, but callable after new T(), because the new()
        /// constraint in GetPossibleCombinations only permits a parameterless constructor.
        /// </summary>
        protected void Init(List<DBABILITY> selected, DBABILITIES collection)
        {
            probability = 1;
            foreach (var ability in collection)
                if (selected.Contains(ability))
                    probability *= ability.StackChance;
                else
                    probability *= 1 - ability.StackChance;
            foreach (var ability in selected)
                Stack(ability);
        }

        public void Add(DBABILITY a)
        {
            AddLast(a);
        }
        /// <summary>
        /// The entries already held react to the given ability, then it is added.
        /// </summary>
        public virtual void Stack(DBABILITY a)
        {
            // Existing entries react before the new ability is appended, so an ability never
            // stacks with itself.
            foreach (var dba in this)
                dba.Stack(a);
            Add(a);
        }

        /// <summary>
        /// Removes only the first ability whose code ID matches; an absent ID or an empty list
        /// leaves the list unchanged.
        /// </summary>
        public void RemoveByID(string abilID)
        {
            var node = First;
            if (node != null)
            {
                do
                {
                    if (node.Value.CodeIDEquals(abilID))
                    {
                        // Breaking right after Remove stops the loop from following a node that
                        // has already been detached.
                        Remove(node);
                        break;
                    }
                    node = node.Next;
                } while (node != null);
            }
        }

        public void RemoveByState(AbilityState abilityState)
        {
            var node = First;
            if (node != null)
            {
                do
                {
                    // Matches when the ability's state shares any flag bit with abilityState, not
                    // only on an exact match.
                    if ((node.Value.AbilityState & abilityState) != 0)
                    {
                        Remove(node);
                        break;
                    }
                    node = node.Next;
                } while (node != null);
            }
        }

        public bool ContainsID(string abilID)
        {
            foreach (var dba in this)
                if (dba.CodeIDEquals(abilID))
                    return true;

            return false;
        }

        public virtual StackedAbilities GetCopy()
        {
            return new StackedAbilities(this);
        }

        /// <summary>
        /// Apply accumulates into results in list order, so stacking order can change the outcome.
        /// </summary>
        public AbilityResults GetResults()
        {
            var results = new AbilityResults(probability);
            foreach (var abil in this)
                abil.Apply(results);
            return results;
        }
        public AbilityResults GetResults(AbilityResults initial_results)
        {
            var results = initial_results.GetCopy(probability);
            foreach (var abil in this)
                abil.Apply(results);
            return results;
        }

        public bool ContainsType<T>() where T : DBABILITY
        {
            foreach (var abil in this)
                if (abil is T)
                    return true;

            return false;
        }

        /// <summary>
        /// Walks from the head until Next is null and returns the earliest match, or null if there
        /// is none.
        /// </summary>
        public T GetFirstByType<T>() where T : DBABILITY
        {
            var node = First;
            if (node != null)
            {
                do
                {
                    if (node.Value is T)
                        return node.Value as T;
                    node = node.Next;
                } while (node != null && node != First);
            }

            return null;
        }

        /// <summary>
        /// Walks backward from the tail, so it returns the most recently stacked match.
        /// </summary>
        public T GetLastByType<T>() where T : DBABILITY
        {
            var node = Last;
            if (node != null)
            {
                do
                {
                    if (node.Value is T)
                        return node.Value as T;
                    node = node.Previous;
                } while (node != null && node != Last);
            }

            return null;
        }

        public static StackedAbilitiesCollection GetPossibleCombinations<T>(DBABILITIES abilities) where T : StackedAbilities, new()
        {
            if (abilities.Count == 0)
                return new StackedAbilitiesCollection();

            int count = 1+(int)DHMATH.LC(abilities.Count, abilities.Count);

            var combinations = new StackedAbilitiesCollection(count);
            double[] probabilities = new double[abilities.Count];
            for (int i = 0; i < abilities.Count; i++)
                probabilities[i] = abilities[i].StackChance;

            // Each start index seeds one recursion branch; for A, B and C this adds A, AB, ABC,
            // AC, B, BC and C, which is all seven non-empty subsets.
            for (int i = 0; i < abilities.Count; i++)
                addPossibleCombinations<T>(abilities, i, new List<DBABILITY>(), combinations);

            // The entry where no ability occurs; for chances 0.3 and 0.5 its probability is 0.7 *
            // 0.5 = 0.35.
            T none = new T
            {
                probability = 1
            };
            foreach (var p in probabilities)
                none.probability *= 1 - p;

            combinations.Add(none);
            return combinations;
        }

        static void addPossibleCombinations<T>(DBABILITIES abilities, int index, List<DBABILITY> gathered, StackedAbilitiesCollection combinations) where T : StackedAbilities, new()
        {
            // Guards the recursion; the loop below only passes indexes that are already in range.
            if (index >= abilities.Count)
                return;

            // Shared by this call only; each deeper call below receives its own copy, so sibling
            // branches never see each other's additions.
            gathered.Add(abilities[index]);
            T combo = new T();
            // Probability is computed against the full collection, so each subset's chance
            // accounts for every ability being either present or absent.
            combo.Init(gathered, abilities);
            combinations.Add(combo);

            for (int i = index + 1; i < abilities.Count; i++)
                addPossibleCombinations<T>(abilities, i, new List<DBABILITY>(gathered), combinations);
        }
    }
}
