using System.Collections.Generic;
using DotaHIT.Core.Resources;
using DotaHIT.DatabaseModel.Abilities;
using DotaHIT.DatabaseModel.DataTypes;

namespace DotaHIT.Jass.Native.Types
{
    /// <summary>
    /// A unit of a type from the unit tables, owned by a player.
    /// </summary>
    public class unit : widget
    {
        public readonly string ID;
        public readonly player owningPlayer;
        /// <summary>
        /// The Name of the type's profile.
        /// </summary>
        public string name;
        public int points;
        public int Level;
        public int xp;
        /// <summary>
        /// The attributes with their bonuses, recomputed by refresh.
        /// </summary>
        public double strength, agility, intelligence;
        private readonly int[] nakedAttributes = new int[3];
        public readonly DBDOUBLE hp = new DBDOUBLE(), max_hp = new DBDOUBLE();
        public double max_mana;
        /// <summary>
        /// The type's ability ids, and "Avul" while invulnerable.
        /// </summary>
        public readonly List<string> abilities = new List<string>();
        public readonly DBABILITIES heroAbilities = new DBABILITIES();
        /// <summary>
        /// The type's abilities and the hero abilities, rebuilt by refresh.
        /// </summary>
        public DBABILITIES acquiredAbilities = new DBABILITIES();
        public readonly DBABILITIES Buffs = new DBABILITIES();
        public bool pathing = true;
        public bool isVisible = true;

        public unit(string id, player owner)
        {
            ID = id;
            owningPlayer = owner;
            HabProperties record = RecordsKnowledge.GetUnitRecord(id);
            name = DHLOOKUP.hpcUnitProfiles.GetStringValue(id, "Name").Trim('"');
            points = record.GetIntValue(FieldsKnowledge.UnitFields["points"]);
            Level = record.GetIntValue(FieldsKnowledge.UnitFields["Level"]);
            hp.Value = max_hp.Value = record.GetDoubleValue(FieldsKnowledge.UnitFields["hp"]);
            max_mana = record.GetDoubleValue(FieldsKnowledge.UnitFields["max_mana"]);
            set_naked_attr(PrimAttrType.Str, record.GetIntValue(FieldsKnowledge.UnitFields["strength"]));
            set_naked_attr(PrimAttrType.Agi, record.GetIntValue(FieldsKnowledge.UnitFields["agility"]));
            set_naked_attr(PrimAttrType.Int, record.GetIntValue(FieldsKnowledge.UnitFields["intelligence"]));
            DBSTRINGCOLLECTION abilList = new DBSTRINGCOLLECTION(record.GetStringValue(FieldsKnowledge.UnitFields["abilities"]));
            for (int i = 0; i < abilList.Size; i++)
                abilities.Add(abilList[i]);
            owner.units.Add(this);
            refresh();
        }

        /// <summary>
        /// The state that a value of this unit holds, e.g. u[u.hp].
        /// </summary>
        public double this[DBDOUBLE state]
        {
            get { return state.Value; }
            set { state.Value = value; }
        }

        /// <summary>
        /// An attribute without bonuses.
        /// </summary>
        public int get_naked_attr(PrimAttrType attribute)
        {
            return nakedAttributes[(int)attribute];
        }

        public void set_naked_attr(PrimAttrType attribute, int value)
        {
            nakedAttributes[(int)attribute] = value;
        }

        /// <summary>
        /// Rebuilds the acquired abilities, keeping the ones already made, and recomputes the
        /// attributes from their naked values.
        /// </summary>
        public void refresh()
        {
            DBABILITIES previous = acquiredAbilities;
            acquiredAbilities = new DBABILITIES();
            foreach (string id in abilities)
            {
                DBABILITY made = previous.Find(id);
                if (made == null)
                    acquiredAbilities.AddEx(id, 1);
                else
                    acquiredAbilities.Add(made);
            }
            acquiredAbilities.AddRange(heroAbilities);
            foreach (DBABILITY ability in acquiredAbilities)
                ability.Owner = this;
            strength = get_naked_attr(PrimAttrType.Str);
            agility = get_naked_attr(PrimAttrType.Agi);
            intelligence = get_naked_attr(PrimAttrType.Int);
        }

        /// <summary>
        /// The level of an acquired ability; 0 when the unit does not have it.
        /// </summary>
        public int getAbilityLevel(string id)
        {
            DBABILITY ability = acquiredAbilities.Find(id);
            return ability == null ? 0 : ability.Level;
        }

        /// <summary>
        /// Gives the new level; 0 when the unit does not have the ability.
        /// </summary>
        public int setAbilityLevel(string id, int level)
        {
            DBABILITY ability = acquiredAbilities.Find(id);
            if (ability == null)
                return 0;
            return ability.Level = level;
        }

        /// <summary>
        /// The unit's life ends when the duration runs out.
        /// </summary>
        public void ApplyTimedLife(string buffId, double duration)
        {
            timer lifeTimer = new timer();
            lifeTimer.SetCallback((sender, e) =>
            {
                SetLife(0);
                lifeTimer.destroy();
            });
            lifeTimer.start(duration, false);
        }

        public override double GetLife()
        {
            return hp.Value;
        }

        public override void SetLife(double value)
        {
            hp.Value = value;
        }
    }
}
