/*
 * A list of StackedAbilities, with an optional starting capacity.
 */
using System.Collections.Generic;

namespace DotaHIT.DatabaseModel.Abilities
{
    public class StackedAbilitiesCollection : List<StackedAbilities>
    {
        public StackedAbilitiesCollection()
        {
        }

        public StackedAbilitiesCollection(int capacity) : base(capacity)
        {
        }
    }
}
