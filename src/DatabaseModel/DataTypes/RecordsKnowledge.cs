using System.Collections.Generic;
using DotaHIT.Core.Resources;

namespace DotaHIT.DatabaseModel.DataTypes
{
    /// <summary>
    /// Which tables make a unit's record.
    /// </summary>
    public class RecordsKnowledge
    {
        /// <summary>
        /// The unit tables whose rows, under a unit's id, make its record.
        /// </summary>
        public static readonly List<string> UnitRecordTables = new List<string>();

        static RecordsKnowledge()
        {
            UnitRecordTables.AddRange(new string[] { "UnitData", "UnitBalance", "UnitAbilities", "UnitUI" });
        }

        /// <summary>
        /// Calling this only forces the static constructor to run.
        /// </summary>
        public static void WakeUp()
        {
        }

        /// <summary>
        /// The columns of the unit's rows in every record table; empty for an unknown unit.
        /// </summary>
        public static HabProperties GetUnitRecord(string id)
        {
            HabProperties record = new HabProperties(id);
            foreach (string table in UnitRecordTables)
            {
                HabProperties row = DHMpqDatabase.UnitSlkDatabase[table][id];
                if (row != null)
                    record.Merge(row);
            }
            return record;
        }
    }
}
