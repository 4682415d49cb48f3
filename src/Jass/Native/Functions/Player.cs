/*
 * Implements Jass native functions for players, heroes and units, each as a subclass of
 * DHJassNativeFunction. Each constructor declares named, typed arguments with CreateArguments, and
 * Run reads them back from args by the same names, so renaming an argument means changing both
 * places. Handle arguments are cast with `as` to force, player, boolexpr or unit types; when the
 * cast yields null, most natives return a default such as 0, false, "NoName" or null and leave all
 * state untouched. State arguments are turned into constant names through playerstate.getName or
 * unitstate.getName and dispatched by a string switch, and any name not listed is written to the
 * console. Hero attribute setters and ability changes call refresh on the unit after changing it.
 */
using System;
using DotaHIT.Core;
using DotaHIT.Core.Resources;
using DotaHIT.Jass.Types;

namespace DotaHIT.Jass.Native.Functions
{
    /// <summary>
    /// Converts a player number into the handle integer stored on the matching entry of
    /// Types.player.players.
    /// </summary>
    public class Player : DHJassNativeFunction
    {
        public Player()
        {
            CreateArguments(new DHJassInt("number"));
        }

        protected override DHJassValue Run()
        {
            // Players 0 to 15; any other number gives null.
            int number = args["number"].IntValue;
            // Both ends are tested, so -1 fails the first check and players.Length fails the
            // second. The index on the next line therefore never leaves the array.
            if (number < 0 || number >= Types.player.players.Length) return new DHJassHandle(null, 0);
            // Returns the player's stored handle number wrapped in a new DHJassHandle, not the
            // player object itself.
            return new DHJassHandle(null, Types.player.players[number].handle);
        }
    }

    /// <summary>
    /// Enumerates the enemies of a player within a force. The work is passed to force.enumEnemies
    /// together with the optional filter.
    /// </summary>
    public class ForceEnumEnemies : DHJassNativeFunction
    {
        public ForceEnumEnemies()
        {
            CreateArguments(new DHJassHandle("whichForce"), new DHJassHandle("whichPlayer"), new DHJassHandle("filter"));
        }

        protected override DHJassValue Run()
        {
            var fc = args["whichForce"].HandleValue as Types.force;
            // A missing force or a missing player ends the call before any enumeration, and null
            // is returned either way.
            if (fc == null) return null;
            var pl = args["whichPlayer"].HandleValue as Types.player;
            if (pl == null) return null;
            // The filter is not checked, so a missing or non-boolexpr handle reaches enumEnemies
            // as null.
            var filter = args["filter"].HandleValue as Types.boolexpr;
            fc.enumEnemies(pl, filter);
            return null;
        }
    }

    /// <summary>
    /// Takes no arguments and returns the handle of Current.player.
    /// </summary>
    public class GetLocalPlayer : DHJassNativeFunction
    {
        public GetLocalPlayer()
        {
            // An empty CreateArguments call still runs, so the native is registered with zero
            // parameters.
            CreateArguments();
        }

        protected override DHJassValue Run()
        {
            return new DHJassHandle(null, Current.player.handle);
        }
    }

    /// <summary>
    /// Returns a player's name as a Jass string, with fallbacks for a missing player and for an
    /// unnamed one.
    /// </summary>
    public class GetPlayerName : DHJassNativeFunction
    {
        public GetPlayerName()
        {
            CreateArguments(new DHJassHandle("whichPlayer"));
        }

        protected override DHJassValue Run()
        {
            string retVal;
            var pl = args["whichPlayer"].HandleValue as Types.player;
            if (pl == null)
            {
                retVal = "NoName";
            }
            else
            {
                // A null or empty name becomes "Player" followed by get_id(). For example, an
                // unnamed player whose id is 3 yields "Player3".
                retVal = String.IsNullOrEmpty(pl.name) ? "Player" + pl.get_id() : pl.name;
            }
            return new DHJassString(null, retVal);
        }
    }

    /// <summary>
    /// Stores a team number on the player.
    /// </summary>
    public class SetPlayerTeam : DHJassNativeFunction
    {
        public SetPlayerTeam()
        {
            CreateArguments(new DHJassHandle("whichPlayer"), new DHJassInt("whichTeam"));
        }

        protected override DHJassValue Run()
        {
            var pl = args["whichPlayer"].HandleValue as Types.player;
            // Any integer is accepted and written as is, with no range check. A missing player
            // makes the call do nothing.
            if (pl != null) pl.team = args["whichTeam"].IntValue;
            return null;
        }
    }

    /// <summary>
    /// Sets a player's name.
    /// </summary>
    public class SetPlayerName : DHJassNativeFunction
    {
        public SetPlayerName()
        {
            CreateArguments(new DHJassHandle("whichPlayer"), new DHJassString("name"));
        }

        protected override DHJassValue Run()
        {
            var pl = args["whichPlayer"].HandleValue as Types.player;
            // The string is stored exactly as given. Storing an empty string makes GetPlayerName
            // fall back to "Player" plus the id.
            if (pl != null) pl.name = args["name"].StringValue;
            return null;
        }
    }

    /// <summary>
    /// Reads one alliance flag from sourcePlayer toward otherPlayer and returns it as a Jass
    /// boolean.
    /// </summary>
    public class GetPlayerAlliance : DHJassNativeFunction
    {
        public GetPlayerAlliance()
        {
            CreateArguments(new DHJassHandle("sourcePlayer"), new DHJassHandle("otherPlayer"),
                new DHJassHandle("whichAllianceSetting"));
        }

        protected override DHJassValue Run()
        {
            var pl1 = args["sourcePlayer"].HandleValue as Types.player;
            // Only the source player is checked here. otherPlayer is cast and passed on even if
            // the cast gives null, and the setting handle is read through IntValue.
            if (pl1 != null)
                return new DHJassBoolean(null, pl1.getAlliance(args["otherPlayer"].HandleValue as Types.player,
                    args["whichAllianceSetting"].IntValue));
            else
                return new DHJassBoolean(null, false);
        }
    }

    /// <summary>
    /// Writes one alliance flag from sourcePlayer toward otherPlayer.
    /// </summary>
    public class SetPlayerAlliance : DHJassNativeFunction
    {
        public SetPlayerAlliance()
        {
            CreateArguments(new DHJassHandle("sourcePlayer"), new DHJassHandle("otherPlayer"),
                new DHJassHandle("whichAllianceSetting"), new DHJassBoolean("value"));
        }

        protected override DHJassValue Run()
        {
            var pl1 = args["sourcePlayer"].HandleValue as Types.player;
            // As in GetPlayerAlliance, only the source is null-checked. The setting's integer and
            // the boolean value go straight to setAlliance, and the call always returns null.
            if (pl1 != null)
                pl1.setAlliance(args["otherPlayer"].HandleValue as Types.player,
                    args["whichAllianceSetting"].IntValue,
                    args["value"].BoolValue);
            return null;
        }
    }

    /// <summary>
    /// Reads one resource or status value from a player. The value is selected by the name of the
    /// player-state constant passed in.
    /// </summary>
    public class GetPlayerState : DHJassNativeFunction
    {
        public GetPlayerState()
        {
            CreateArguments(new DHJassHandle("whichPlayer"), new DHJassHandle("whichPlayerState"));
        }

        protected override DHJassValue Run()
        {
            var pl = args["whichPlayer"].HandleValue as Types.player;
            // A missing player yields integer 0 rather than null, so callers always receive an
            // int.
            if (pl == null) return new DHJassInt(null, 0);

            // getName turns the handle's integer into its constant name. Only exact matches with
            // the six case labels below return a member; anything else reaches default.
            var sn = Native.Events.playerstate.getName(args["whichPlayerState"].IntValue);
            switch (sn)
            {
                case "PLAYER_STATE_RESOURCE_GOLD":
                    return new DHJassInt(null, pl.Gold);
                case "PLAYER_STATE_RESOURCE_LUMBER":
                    return new DHJassInt(null, pl.lumber);
                case "PLAYER_STATE_RESOURCE_FOOD_USED":
                    return new DHJassInt(null, pl.foodUsed);
                case "PLAYER_STATE_OBSERVER":
                    return new DHJassInt(null, pl.observer);
                case "PLAYER_STATE_GIVES_BOUNTY":
                    return new DHJassInt(null, pl.givesBounty);
                case "PLAYER_STATE_GOLD_GATHERED":
                    return new DHJassInt(null, pl.goldGathered);
                // Unlisted states are logged with their name in quotes and read as 0, so a script
                // still receives a number.
                default:
                    Console.WriteLine("Unknown playerstate: '" + sn + "'");
                    return new DHJassInt(null, 0);
            }
        }
    }

    /// <summary>
    /// Writes one player value chosen by state name, using the same six names that GetPlayerState
    /// reads.
    /// </summary>
    public class SetPlayerState : DHJassNativeFunction
    {
        public SetPlayerState()
        {
            CreateArguments(new DHJassHandle("whichPlayer"), new DHJassHandle("whichPlayerState"), new DHJassInt("value"));
        }

        protected override DHJassValue Run()
        {
            var pl = args["whichPlayer"].HandleValue as Types.player;
            // A missing player leaves everything unchanged.
            if (pl == null) return null;

            var sn = Native.Events.playerstate.getName(args["whichPlayerState"].IntValue);
            switch (sn)
            {
                case "PLAYER_STATE_RESOURCE_GOLD":
                    // The integer is assigned here with no clamping or validation in this method.
                    pl.Gold = args["value"].IntValue;
                    break;
                case "PLAYER_STATE_RESOURCE_LUMBER":
                    pl.lumber = args["value"].IntValue;
                    break;
                case "PLAYER_STATE_RESOURCE_FOOD_USED":
                    pl.foodUsed = args["value"].IntValue;
                    break;
                case "PLAYER_STATE_OBSERVER":
                    pl.observer = args["value"].IntValue;
                    break;
                case "PLAYER_STATE_GIVES_BOUNTY":
                    pl.givesBounty = args["value"].IntValue;
                    break;
                case "PLAYER_STATE_GOLD_GATHERED":
                    pl.goldGathered = args["value"].IntValue;
                    break;
                // An unlisted state is only logged, and no member of the player changes.
                default:
                    Console.WriteLine("Unknown playerstate: '" + sn + "'");
                    break;
            }
            return null;
        }
    }

    /// <summary>
    /// Sets a hero's experience value directly on the unit.
    /// </summary>
    public class SetHeroXP : DHJassNativeFunction
    {
        public SetHeroXP()
        {
            CreateArguments(new DHJassHandle("whichHero"), new DHJassInt("newXpVal"),
                new DHJassBoolean("showEyeCandy"));
        }

        protected override DHJassValue Run()
        {
            var hero = args["whichHero"].HandleValue as Types.unit;
            if (hero == null) return null;
            // Unlike the attribute setters below, no refresh call follows this assignment.
            hero.xp = args["newXpVal"].IntValue;
            return null;
        }
    }

    /// <summary>
    /// Returns a hero's strength as an integer. A missing hero yields 0.
    /// </summary>
    public class GetHeroStr : DHJassNativeFunction
    {
        public GetHeroStr()
        {
            CreateArguments(new DHJassHandle("whichHero"), new DHJassBoolean("includeBonuses"));
        }

        protected override DHJassValue Run()
        {
            var hero = args["whichHero"].HandleValue as Types.unit;
            if (hero == null) return new DHJassInt(null, 0);

            // With bonuses the figure is the hero's full strength, truncated toward zero, so
            // 24.9 becomes 24. Without bonuses it is the base attribute from get_naked_attr.
            return new DHJassInt(null,
                args["includeBonuses"].BoolValue
                    ? (int)hero.strength
                    : hero.get_naked_attr(DatabaseModel.DataTypes.PrimAttrType.Str));
        }
    }

    /// <summary>
    /// Sets a hero's base strength.
    /// </summary>
    public class SetHeroStr : DHJassNativeFunction
    {
        public SetHeroStr()
        {
            CreateArguments(new DHJassHandle("whichHero"), new DHJassInt("newStr"), new DHJassBoolean("permanent"));
        }

        protected override DHJassValue Run()
        {
            var hero = args["whichHero"].HandleValue as Types.unit;
            if (hero == null) return null;

            // Only the base value is written. The order matters: refresh runs afterward, so
            // whatever it recomputes starts from the new base. For example, newStr 30 is stored as
            // the naked strength before refresh.
            hero.set_naked_attr(DatabaseModel.DataTypes.PrimAttrType.Str, args["newStr"].IntValue);
            hero.refresh();
            return null;
        }
    }

    /// <summary>
    /// Returns agility with or without bonuses, following the same pattern as GetHeroStr.
    /// </summary>
    public class GetHeroAgi : DHJassNativeFunction
    {
        public GetHeroAgi()
        {
            CreateArguments(new DHJassHandle("whichHero"), new DHJassBoolean("includeBonuses"));
        }

        protected override DHJassValue Run()
        {
            var hero = args["whichHero"].HandleValue as Types.unit;
            if (hero == null) return new DHJassInt(null, 0);

            // With bonuses, the value is cast to int and truncated toward zero, so 17.6 agility
            // becomes 17.
            return new DHJassInt(null,
                args["includeBonuses"].BoolValue
                    ? (int)hero.agility
                    : hero.get_naked_attr(DatabaseModel.DataTypes.PrimAttrType.Agi));
        }
    }

    /// <summary>
    /// Sets a hero's base agility, then refreshes the unit so that its derived values follow.
    /// </summary>
    public class SetHeroAgi : DHJassNativeFunction
    {
        public SetHeroAgi()
        {
            CreateArguments(new DHJassHandle("whichHero"), new DHJassInt("newAgi"), new DHJassBoolean("permanent"));
        }

        protected override DHJassValue Run()
        {
            var hero = args["whichHero"].HandleValue as Types.unit;
            if (hero == null) return null;

            // set_naked_attr must run before refresh, for the same reason as in SetHeroStr.
            hero.set_naked_attr(DatabaseModel.DataTypes.PrimAttrType.Agi, args["newAgi"].IntValue);
            hero.refresh();
            return null;
        }
    }

    /// <summary>
    /// Returns intelligence with or without bonuses. A missing hero yields 0.
    /// </summary>
    public class GetHeroInt : DHJassNativeFunction
    {
        public GetHeroInt()
        {
            CreateArguments(new DHJassHandle("whichHero"), new DHJassBoolean("includeBonuses"));
        }

        protected override DHJassValue Run()
        {
            var hero = args["whichHero"].HandleValue as Types.unit;
            if (hero == null) return new DHJassInt(null, 0);

            // The bonus path truncates intelligence through an int cast, and the other path reads
            // the base value from get_naked_attr.
            return new DHJassInt(null,
                args["includeBonuses"].BoolValue
                    ? (int)hero.intelligence
                    : hero.get_naked_attr(DatabaseModel.DataTypes.PrimAttrType.Int));
        }
    }

    /// <summary>
    /// Sets a hero's base intelligence, then refreshes the unit.
    /// </summary>
    public class SetHeroInt : DHJassNativeFunction
    {
        public SetHeroInt()
        {
            CreateArguments(new DHJassHandle("whichHero"), new DHJassInt("newInt"), new DHJassBoolean("permanent"));
        }

        protected override DHJassValue Run()
        {
            var hero = args["whichHero"].HandleValue as Types.unit;
            if (hero == null) return null;

            hero.set_naked_attr(DatabaseModel.DataTypes.PrimAttrType.Int, args["newInt"].IntValue);
            hero.refresh();
            return null;
        }
    }

    /// <summary>
    /// Returns the Level of a hero, or 0 when the handle is not a unit.
    /// </summary>
    public class GetHeroLevel : DHJassNativeFunction
    {
        public GetHeroLevel()
        {
            CreateArguments(new DHJassHandle("whichHero"));
        }

        protected override DHJassValue Run()
        {
            var hero = args["whichHero"].HandleValue as Types.unit;
            if (hero == null) return new DHJassInt(null, 0);
            return new DHJassInt(null, hero.Level);
        }
    }

    /// <summary>
    /// Implements hero revival by restoring the unit's life.
    /// </summary>
    public class ReviveHero : DHJassNativeFunction
    {
        public ReviveHero()
        {
            CreateArguments(new DHJassHandle("whichHero"), new DHJassReal("x"), new DHJassReal("y"),
                new DHJassBoolean("doEyecandy"));
        }

        protected override DHJassValue Run()
        {
            var t = args["whichHero"].HandleValue as Native.Types.unit;
            // Brings the hero back with full life and always reports success. Unlike the other
            // natives, t is used without a null check.
            t.SetLife(t.max_hp.Value);
            return new DHJassBoolean(null, true);
        }
    }

    /// <summary>
    /// Reads a unit state as a Jass real. The state is chosen by the unitstate constant's name.
    /// </summary>
    public class GetUnitState : DHJassNativeFunction
    {
        public GetUnitState()
        {
            CreateArguments(new DHJassHandle("whichUnit"), new DHJassHandle("whichUnitState"));
        }

        protected override DHJassValue Run()
        {
            var u = args["whichUnit"].HandleValue as Native.Types.unit;
            // A missing unit yields 0.0, so a real is always returned.
            if (u == null) return new DHJassReal(null, 0);
            var sn = Native.Events.unitstate.getName(args["whichUnitState"].IntValue);
            switch (sn)
            {
                case "UNIT_STATE_LIFE":
                    // Current life is passed through as is.
                    return new DHJassReal(null, u.hp);
                case "UNIT_STATE_MANA":
                    return new DHJassReal(null, (int)u.max_mana);
                case "UNIT_STATE_MAX_LIFE":
                    // The maximum is cast to int before it becomes a real, so the fraction is
                    // dropped: 512.75 comes back as 512.0.
                    return new DHJassReal(null, (int)u.max_hp);
                default:
                    Console.WriteLine("Unknown unitstate: '" + sn + "'");
                    return new DHJassReal(null, 0);
            }
        }
    }

    /// <summary>
    /// Writes a unit state, chosen by name, from a real argument.
    /// </summary>
    public class SetUnitState : DHJassNativeFunction
    {
        public SetUnitState()
        {
            CreateArguments(new DHJassHandle("whichUnit"), new DHJassHandle("whichUnitState"),
                new DHJassReal("newVal"));
        }

        protected override DHJassValue Run()
        {
            var u = args["whichUnit"].HandleValue as Native.Types.unit;
            if (u == null) return null;
            var sn = Native.Events.unitstate.getName(args["whichUnitState"].IntValue);
            // The new value is read once, before the switch, and shared by every case that writes.
            double val = args["newVal"].RealValue;
            switch (sn)
            {
                case "UNIT_STATE_LIFE":
                    // The unit's indexer takes the member itself as its key and assigns val to
                    // that member.
                    u[u.hp] = val;
                    break;
                case "UNIT_STATE_MANA":
                    break;
                case "UNIT_STATE_MAX_LIFE":
                    // Maximum life is written through the same indexer, using max_hp as the key.
                    u[u.max_hp] = val;
                    break;
                default:
                    Console.WriteLine("Unknown unitstate: '" + sn + "'");
                    break;
            }
            return null;
        }
    }

    /// <summary>
    /// Returns a unit's name, or "NoName" when the handle is not a unit.
    /// </summary>
    public class GetUnitName : DHJassNativeFunction
    {
        public GetUnitName()
        {
            CreateArguments(new DHJassHandle("whichUnit"));
        }

        protected override DHJassValue Run()
        {
            string retVal;
            var u = args["whichUnit"].HandleValue as Native.Types.unit;
            if (u == null)
            {
                retVal = "NoName";
            }
            else
            {
                // The unit's name, from its type's profile.
                retVal = u.name;
            }
            return new DHJassString(null, retVal);
        }
    }

    /// <summary>
    /// Returns the point value of a unit instance from its points member. A missing unit yields 0.
    /// </summary>
    public class GetUnitPointValue : DHJassNativeFunction
    {
        public GetUnitPointValue()
        {
            CreateArguments(new DHJassHandle("whichUnit"));
        }

        protected override DHJassValue Run()
        {
            var u = args["whichUnit"].HandleValue as Native.Types.unit;
            if (u == null)
            {
                return new DHJassInt(null, 0);
            }
            else
            {
                return new DHJassInt(null, u.points);
            }
        }
    }

    /// <summary>
    /// Returns the point value of a unit type from the unit data table, not from a live unit.
    /// </summary>
    public class GetUnitPointValueByType : DHJassNativeFunction
    {
        public GetUnitPointValueByType()
        {
            CreateArguments(new DHJassInt("unitType"));
        }

        protected override DHJassValue Run()
        {
            // IDValue gives the type's integer as an id string. That string is the row key for the
            // lookup below.
            string propObjName = (args["unitType"] as DHJassInt).IDValue;
            // The row comes from the "UnitData" table of UnitSlkDatabase. An id with no row gives
            // null, and the native then returns 0.
            HabProperties retVal = DHMpqDatabase.UnitSlkDatabase["UnitData"].GetValue(propObjName);
            if (retVal == null)
            {
                return new DHJassInt(null, 0);
            }
            else
            {
                // The "points" field of the found row is read as an integer.
                return new DHJassInt(null, retVal.GetIntValue("points"));
            }
        }
    }

    /// <summary>
    /// Returns a unit's level in one ability. The ability is identified by the id string made from
    /// abilcode.
    /// </summary>
    public class GetUnitAbilityLevel : DHJassNativeFunction
    {
        public GetUnitAbilityLevel()
        {
            CreateArguments(new DHJassHandle("whichUnit"), new DHJassInt("abilcode"));
        }

        protected override DHJassValue Run()
        {
            var u = args["whichUnit"].HandleValue as Native.Types.unit;
            if (u == null)
            {
                return new DHJassInt(null, 0);
            }
            else
            {
                // The level comes from getAbilityLevel, keyed by the same IDValue string form used
                // by the other ability natives here.
                int retVal = u.getAbilityLevel((args["abilcode"] as DHJassInt).IDValue);
                return new DHJassInt(null, retVal);
            }
        }
    }

    /// <summary>
    /// Sets an ability level and returns the integer reported by setAbilityLevel. A missing unit
    /// gives 0.
    /// </summary>
    public class SetUnitAbilityLevel : DHJassNativeFunction
    {
        public SetUnitAbilityLevel()
        {
            CreateArguments(new DHJassHandle("whichUnit"), new DHJassInt("abilcode"), new DHJassInt("level"));
        }

        protected override DHJassValue Run()
        {
            var u = args["whichUnit"].HandleValue as Native.Types.unit;
            if (u == null)
            {
                return new DHJassInt(null, 0);
            }
            else
            {
                // The id string and the requested level are passed together, and setAbilityLevel's
                // result is returned unchanged.
                int retVal = u.setAbilityLevel((args["abilcode"] as DHJassInt).IDValue, args["level"].IntValue);
                return new DHJassInt(null, retVal);
            }
        }
    }

    /// <summary>
    /// Adds an ability to the unit's heroAbilities at level 1 and reports whether it was added.
    /// </summary>
    public class UnitAddAbility : DHJassNativeFunction
    {
        public UnitAddAbility()
        {
            CreateArguments(new DHJassHandle("whichUnit"), new DHJassInt("abilityId"));
        }

        protected override DHJassValue Run()
        {
            var u = args["whichUnit"].HandleValue as Native.Types.unit;
            if (u == null)
            {
                return new DHJassBoolean(null, false);
            }
            else
            {
                // AddEx receives the ability's id string and level 1. Its boolean result decides
                // both the refresh and the return value.
                bool retVal = u.heroAbilities.AddEx((args["abilityId"] as DHJassInt).IDValue, 1);
                if (retVal)
                {
                    // Refresh runs only after a successful add, so a refused add leaves the unit
                    // as it was.
                    u.refresh();
                }
                return new DHJassBoolean(null, retVal);
            }
        }
    }

    /// <summary>
    /// Removes an ability from heroAbilities and reports whether anything was removed.
    /// </summary>
    public class UnitRemoveAbility : DHJassNativeFunction
    {
        public UnitRemoveAbility()
        {
            CreateArguments(new DHJassHandle("whichUnit"), new DHJassInt("abilityId"));
        }

        protected override DHJassValue Run()
        {
            var u = args["whichUnit"].HandleValue as Native.Types.unit;
            if (u == null)
            {
                return new DHJassBoolean(null, false);
            }
            else
            {
                // Remove's boolean result is returned to the script. Only a true result leads to a
                // refresh.
                bool retVal = u.heroAbilities.Remove((args["abilityId"] as DHJassInt).IDValue);
                if (retVal)
                {
                    u.refresh();
                }
                return new DHJassBoolean(null, retVal);
            }
        }
    }

    /// <summary>
    /// Gives a unit timed life, tagged with a buff id string, for a real-valued duration.
    /// </summary>
    public class UnitApplyTimedLife : DHJassNativeFunction
    {
        public UnitApplyTimedLife()
        {
            CreateArguments(new DHJassHandle("whichUnit"), new DHJassInt("buffId"), new DHJassReal("duration"));
        }

        protected override DHJassValue Run()
        {
            var target = args["whichUnit"].HandleValue as Native.Types.unit;
            if (target == null)
            {
                return null;
            }
            else
            {
                // The buff id is converted with IDValue, and the duration stays a double. Both go
                // to ApplyTimedLife.
                target.ApplyTimedLife((args["buffId"] as DHJassInt).IDValue, args["duration"].RealValue);
            }
            return null;
        }
    }

    /// <summary>
    /// Turns a unit's pathing flag on or off by storing the boolean directly.
    /// </summary>
    public class SetUnitPathing : DHJassNativeFunction
    {
        public SetUnitPathing()
        {
            CreateArguments(new DHJassHandle("whichUnit"), new DHJassBoolean("flag"));
        }

        protected override DHJassValue Run()
        {
            var u = args["whichUnit"].HandleValue as Native.Types.unit;
            if (u == null) 
            { 
                return null;
            }
            else
            {
                u.pathing = args["flag"].BoolValue;
            }
            return null;
        }
    }

    /// <summary>
    /// Toggles invulnerability by adding or removing the "Avul" ability code in the unit's
    /// abilities collection.
    /// </summary>
    public class SetUnitInvulnerable : DHJassNativeFunction
    {
        public SetUnitInvulnerable()
        {
            CreateArguments(new DHJassHandle("whichUnit"), new DHJassBoolean("flag"));
        }

        protected override DHJassValue Run()
        {
            var u = args["whichUnit"].HandleValue as Native.Types.unit;
            if (u == null)
            {
                return null;
            }
            else
            {
                if (args["flag"].BoolValue)
                {
                    // Checking Contains first means that repeated calls with true add "Avul" only
                    // once.
                    if (!u.abilities.Contains("Avul")) u.abilities.Add("Avul");
                }
                else
                {
                    // The remove runs whether or not "Avul" is present, so clearing the flag twice
                    // in a row is harmless to this method.
                    u.abilities.Remove("Avul");
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Shows or hides a unit by setting isVisible from the show flag.
    /// </summary>
    public class ShowUnit : DHJassNativeFunction
    {
        public ShowUnit()
        {
            CreateArguments(new DHJassHandle("whichUnit"), new DHJassBoolean("show"));
        }

        protected override DHJassValue Run()
        {
            var u = args["whichUnit"].HandleValue as Native.Types.unit;
            if (u == null)
            {
                return null;
            }
            else
            {
                u.isVisible = args["show"].BoolValue;
            }
            return null;
        }
    }

    /// <summary>
    /// Looks up the "Name" of an object id in hpcUnitProfiles and returns it as a Jass string.
    /// </summary>
    public class GetObjectName : DHJassNativeFunction
    {
        public GetObjectName()
        {
            CreateArguments(new DHJassInt("objectId"));
        }

        protected override DHJassValue Run()
        {
            string propObjName = (args["objectId"] as DHJassInt).IDValue;
            // Trim strips every leading and trailing double-quote character, so a stored value
            // "\"Abc\"" comes back as Abc.
            string retVal = DHLOOKUP.hpcUnitProfiles.GetStringValue(propObjName, "Name").Trim(new char[] {'"'});
            return new DHJassString(null, retVal);
        }
    }

    /// <summary>
    /// Returns the controller value stored on a player as a Jass handle.
    /// </summary>
    public class GetPlayerController : DHJassNativeFunction
    {
        public GetPlayerController()
        {
            CreateArguments(new DHJassHandle("whichPlayer"));
        }

        protected override DHJassValue Run()
        {
            var pl = args["whichPlayer"].HandleValue as Types.player;
            if (pl != null)
                return new DHJassHandle(null, pl.pController);
            else
                // MAP_CONTROL_NONE
                return new DHJassHandle(null, 5);
        }
    }

    /// <summary>
    /// Stores the controlType handle's integer as the player's controller. A missing player makes
    /// the call do nothing.
    /// </summary>
    public class SetPlayerController : DHJassNativeFunction
    {
        public SetPlayerController()
        {
            CreateArguments(new DHJassHandle("whichPlayer"), new DHJassHandle("controlType"));
        }

        protected override DHJassValue Run()
        {
            var pl = args["whichPlayer"].HandleValue as Types.player;
            if (pl != null) pl.pController = args["controlType"].IntValue;
            return null;
        }
    }

    /// <summary>
    /// Returns how many of a tech the player has, taken from getTechCount keyed by the techid
    /// integer.
    /// </summary>
    public class GetPlayerTechCount : DHJassNativeFunction
    {
        public GetPlayerTechCount()
        {
            CreateArguments(new DHJassHandle("whichPlayer"), new DHJassInt("techid"), new DHJassBoolean("specificonly"));
        }

        protected override DHJassValue Run()
        {
            var pl = args["whichPlayer"].HandleValue as Types.player;
            // A missing player yields a zero integer.
            if (pl == null) return new DHJassInt(null, 0);

            return new DHJassInt(null, pl.getTechCount(args["techid"].IntValue));
        }
    }

    /// <summary>
    /// Returns the per-player maximum for a tech id.
    /// </summary>
    public class GetPlayerTechMaxAllowed : DHJassNativeFunction
    {
        public GetPlayerTechMaxAllowed()
        {
            CreateArguments(new DHJassHandle("whichPlayer"), new DHJassInt("techid"));
        }

        protected override DHJassValue Run()
        {
            var pl = args["whichPlayer"].HandleValue as Types.player;
            // Here a missing player returns null, whereas GetPlayerTechCount returns a zero
            // integer in the same case.
            if (pl == null) return null;

            return new DHJassInt(null, pl.getTechMaxAllowed(args["techid"].IntValue));
        }
    }

    /// <summary>
    /// Sets the per-player maximum for a tech id.
    /// </summary>
    public class SetPlayerTechMaxAllowed : DHJassNativeFunction
    {
        public SetPlayerTechMaxAllowed()
        {
            CreateArguments(new DHJassHandle("whichPlayer"), new DHJassInt("techid"), new DHJassInt("maximum"));
        }

        protected override DHJassValue Run()
        {
            var pl = args["whichPlayer"].HandleValue as Types.player;
            if (pl == null) return null;

            // Both integers are passed to setTechMaxAllowed unchecked, and the native always
            // returns null.
            pl.setTechMaxAllowed(args["techid"].IntValue, args["maximum"].IntValue);
            return null;
        }
    }
}
