using System.Collections.Generic;

namespace DotaHIT.DatabaseModel.DataTypes
{
    /// <summary>
    /// Which column of a unit's record fills which of its values.
    /// </summary>
    public class FieldsKnowledge
    {
        /// <summary>
        /// Column by the name of the unit's value.
        /// </summary>
        public static readonly Dictionary<string, string> UnitFields = new Dictionary<string, string>();

        static FieldsKnowledge()
        {
            UnitFields.Add("points", "points");
            UnitFields.Add("hp", "HP");
            UnitFields.Add("max_mana", "manaN");
            UnitFields.Add("strength", "STR");
            UnitFields.Add("agility", "AGI");
            UnitFields.Add("intelligence", "INT");
            UnitFields.Add("Level", "level");
            UnitFields.Add("abilities", "abilList");
        }

        /// <summary>
        /// Calling this only forces the static constructor to run.
        /// </summary>
        public static void WakeUp()
        {
        }
    }
}
