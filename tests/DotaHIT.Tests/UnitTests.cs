/*
 * Tests the JASS natives, ability knowledge, chance-ability stacking and aura environment
 * in-process, against map data that Open loads before each test. Script tests run JASS text
 * through RunScript and read its globals back with Global. The ability tests build DBABILITIES
 * lists by code and inspect their StackedAbilities combinations. The aura test builds units for
 * separate players and checks which of them receive buffs.
 */
using System.Linq;
using System.Threading;
using DotaHIT.DatabaseModel.Abilities;
using DotaHIT.DatabaseModel.Environment;
using DotaHIT.Jass.Native.Events;
using DotaHIT.Jass.Native.Types;
using Xunit;
using static DotaHIT.Tests.TestArchives;

namespace DotaHIT.Tests
{
    public class UnitTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so Open runs before every test.
        /// </summary>
        public UnitTests()
        {
            Open();
        }

        [Fact]
        public void HeroNativesReadAndChangeAUnitFromTheMapsTables()
        {
            // The script calls no printing natives, so the test expects empty output.
            string printed = Printed(() => RunScript("""
                globals
                    unit hero
                    unit doomed
                    integer array i
                    real array r
                    boolean array b
                    string array s
                endglobals
                function Vulnerable takes nothing returns nothing
                    call SetUnitInvulnerable(hero, false)
                endfunction
                function main takes nothing returns nothing
                    set hero = CreateUnit(Player(0), 'H000', 0, 0, 0)
                    set doomed = CreateUnit(Player(0), 'Hpal', 0, 0, 0)
                    call UnitApplyTimedLife(doomed, 'BTLF', 0.2)
                    set s[0] = GetUnitName(hero)
                    set s[1] = GetObjectName('H000')
                    set i[0] = GetUnitPointValue(hero)
                    set i[1] = GetUnitPointValueByType('Hpal')
                    set i[2] = GetHeroStr(hero, false) * 10000 + GetHeroAgi(hero, false) * 100 + GetHeroInt(hero, false)
                    call SetHeroStr(hero, 30, true)
                    call SetHeroAgi(hero, 31, true)
                    call SetHeroInt(hero, 32, true)
                    set i[3] = GetHeroStr(hero, true) * 10000 + GetHeroAgi(hero, true) * 100 + GetHeroInt(hero, true)
                    set i[4] = GetHeroLevel(hero)
                    call SetHeroXP(hero, 250, false)
                    set r[0] = GetUnitState(hero, UNIT_STATE_LIFE)
                    set r[1] = GetUnitState(hero, UNIT_STATE_MAX_LIFE)
                    set r[2] = GetUnitState(hero, UNIT_STATE_MANA)
                    call SetUnitState(hero, UNIT_STATE_LIFE, 500)
                    call SetUnitState(hero, UNIT_STATE_MAX_LIFE, 800)
                    set r[3] = GetWidgetLife(hero)
                    call SetWidgetLife(hero, 450)
                    set r[4] = GetUnitState(hero, UNIT_STATE_LIFE) + GetUnitState(hero, UNIT_STATE_MAX_LIFE)
                    set i[5] = GetUnitAbilityLevel(hero, 'AHad')
                    set b[0] = UnitAddAbility(hero, 'A001')
                    set b[1] = UnitAddAbility(hero, 'A001')
                    set i[6] = GetUnitAbilityLevel(hero, 'A001')
                    set i[7] = SetUnitAbilityLevel(hero, 'A001', 3)
                    set i[8] = GetUnitAbilityLevel(hero, 'A001')
                    set b[2] = UnitRemoveAbility(hero, 'A001')
                    set b[3] = UnitRemoveAbility(hero, 'A001')
                    set i[9] = GetUnitAbilityLevel(hero, 'A001') + SetUnitAbilityLevel(hero, 'A001', 2)
                    call SetUnitInvulnerable(hero, true)
                    call SetUnitInvulnerable(hero, true)
                    call SetUnitPathing(hero, false)
                    call ShowUnit(hero, false)
                    set b[4] = GetOwningPlayer(hero) == Player(0)
                    call SetUnitState(hero, UNIT_STATE_LIFE, 0)
                    set b[5] = ReviveHero(hero, 0, 0, false)
                    set r[5] = GetUnitState(hero, UNIT_STATE_LIFE)
                endfunction
                """));
            Assert.Equal("", printed);
            unit hero = (unit)Global("hero").HandleValue;
            Assert.Equal(new object[] { "Test Hero", "Test Hero" }, new[] { Global("s", 0).StringValue, Global("s", 1).StringValue });
            // Stats are packed two digits each: 251518 is strength 25, agility 15 and intelligence
            // 18 before the change, and 303132 after it. i[6] to i[8] show that adding A001 twice
            // still gives level 1, and that setting level 3 returns and keeps 3. i[9] shows that,
            // after removal, the level and the result of setting a level together sum to 0.
            Assert.Equal(new[] { 200, 150, 251518, 303132, 1, 1, 1, 3, 3, 0 }, Enumerable.Range(0, 10).Select(k => Global("i", k).IntValue));
            Assert.Equal(250, hero.xp);
            // r[3] is 500 because life is set before the maximum rises to 800. r[4] is 450 + 800 =
            // 1250. r[5] is 800, the maximum life, after ReviveHero.
            Assert.Equal(new[] { 700.5, 700, 312, 500, 1250, 800 }, Enumerable.Range(0, 6).Select(k => Global("r", k).RealValue));
            // Each second add or remove of A001 returns false, and b[5] shows the revive
            // succeeded.
            Assert.Equal(new[] { true, false, true, false, true, true }, Enumerable.Range(0, 6).Select(k => Global("b", k).BoolValue));
            // Two SetUnitInvulnerable calls still leave a single Avul entry.
            Assert.Equal(new[] { "AHad", "Avul" }, hero.abilities);
            Assert.False(hero.pathing || hero.isVisible);
            // Vulnerable is a script function defined above; running it after main removes Avul
            // again.
            Jass.DHJassExecutor.RunFunction("Vulnerable");
            Assert.Equal(new[] { "AHad" }, hero.abilities);

            unit doomed = (unit)Global("doomed").HandleValue;
            // doomed's life is read at once, before its 0.2 second timed life ends. After the 500
            // ms sleep it has dropped to 0.
            Assert.Equal(650, doomed.GetLife());
            Thread.Sleep(500);
            Assert.Equal(0, doomed.GetLife());
        }

        [Fact]
        public void KnownAbilitiesAreMadeByCodeOrByTheirAliasBaseCode()
        {
            // A002 is still built as a CriticalStrike, keeping A002 as its alias and its own 0.5
            // chance.
            DBABILITY byCode = DbAbilitiesKnowledge.CreateKnownAbility("AOcr", "AOcr");
            DBABILITY byAlias = DbAbilitiesKnowledge.CreateKnownAbility("A002", "A002");
            Assert.IsType<CriticalStrike>(byCode);
            Assert.IsType<CriticalStrike>(byAlias);
            Assert.Equal("A002", byAlias.Alias);
            Assert.Equal(0.5, byAlias.StackChance);
            Assert.IsType<DevotionAura>(DbAbilitiesKnowledge.CreateKnownAbility("AHad", "AHad"));
            // AHbz and unknown codes give null rather than a generic ability.
            Assert.Null(DbAbilitiesKnowledge.CreateKnownAbility("AHbz", "AHbz"));
            Assert.Null(DbAbilitiesKnowledge.CreateKnownAbility("XXXX"));
            Assert.Null(DBABILITIES.GetMetaName("XXXX"));
        }

        /// <summary>
        /// Builds a list of two critical strikes, A001 and A002, at level 1, for the tests below.
        /// </summary>
        static DBABILITIES TwoCrits()
        {
            DBABILITIES crits = new DBABILITIES();
            crits.AddEx("A001", 1);
            crits.AddEx("A002", 1);
            return crits;
        }

        [Fact]
        public void ChanceAbilitiesCombineWithTheirProbabilitiesAndEffects()
        {
            StackedAbilitiesCollection combinations = StackedAbilities.GetPossibleCombinations<StackedAbilities>(TwoCrits());
            // Every subset of the two chance abilities appears, including the empty one where
            // neither triggers.
            Assert.Equal(new[] { "A001", "A001,A002", "A002", "" }, combinations.Select(c => string.Join(",", c.Select(a => a.Alias))));
            // The values fit chances of 0.2 for A001 and 0.5 for A002: 0.2 × 0.5 = 0.1 for A001
            // alone and for both, and 0.8 × 0.5 = 0.4 for A002 alone and for neither. Rounding
            // hides floating-point error in these products.
            Assert.Equal(new[] { 0.1, 0.1, 0.4, 0.4 }, combinations.Select(c => System.Math.Round(c.probability, 10)));
            // Factors multiply when both trigger (2 × 3 = 6), and no trigger leaves 1.
            Assert.Equal(new[] { 2.0, 6.0, 3.0, 1.0 }, combinations.Select(c => c.GetResults().damageFactor));
            // Passing base results scales them: A001's factor 2 turns 5 into 10, while the
            // combination's probability of 0.1 carries through.
            Assert.Equal(0.1, combinations[0].GetResults(new AbilityResults(1) { damageFactor = 5 }).probability, 10);
            Assert.Equal(10, combinations[0].GetResults(new AbilityResults(1) { damageFactor = 5 }).damageFactor);
            // An empty list yields no combinations at all, not one empty combination.
            Assert.Empty(StackedAbilities.GetPossibleCombinations<StackedAbilities>(new DBABILITIES()));
        }

        [Fact]
        public void StackedAbilitiesFindAndRemoveTheirEntries()
        {
            DBABILITIES abilities = TwoCrits();
            abilities.AddEx("AHad", 1);
            StackedAbilities stack = new StackedAbilities(abilities);
            // The lookups return the very DBABILITY objects of the list, first and last of the
            // type in list order.
            Assert.Same(abilities[0], stack.GetFirstByType<CriticalStrike>());
            Assert.Same(abilities[1], stack.GetLastByType<CriticalStrike>());
            Assert.True(stack.ContainsType<DevotionAura>() && stack.ContainsID("AHad"));
            // The copy is separate, so removing entries from it leaves the original with all
            // three.
            StackedAbilities copy = stack.GetCopy();
            // Removing by AOcr takes out A001 only, as the remaining aliases show.
            copy.RemoveByID("AOcr");
            Assert.Equal(new[] { "A002", "AHad" }, copy.Select(a => a.Alias));
            // Repeating the call still leaves AHad, which does not trigger by chance.
            copy.RemoveByState(AbilityState.TriggersByChance);
            copy.RemoveByState(AbilityState.TriggersByChance);
            Assert.Equal(new[] { "AHad" }, copy.Select(a => a.Alias));
            Assert.Equal(3, stack.Count);
            Assert.Null(copy.GetFirstByType<CriticalStrike>());
        }

        [Fact]
        public void AurasBuffTheUnitsTheyTarget()
        {
            // The passive alliance is set only from owner to ally.
            player owner = player.players[7], ally = player.players[8], enemy = player.players[9];
            owner.setAlliance(ally, alliancetype.ALLIANCE_PASSIVE, true);
            unit hero = new unit("H000", owner), friend = new unit("hfoo", owner), allied = new unit("hfoo", ally), foe = new unit("hfoo", enemy);
            UnitAuraEnvironment environment = new UnitAuraEnvironment(new[] { hero, friend, allied, foe });
            // BeginInteraction hands the hero's Devotion Aura, as one shared object, to the hero
            // itself, to its owner's other unit and to the allied unit, but not to the enemy.
            environment.BeginInteraction();
            DBABILITY aura = Assert.Single(hero.Buffs);
            Assert.IsType<DevotionAura>(aura);
            Assert.Same(aura, Assert.Single(friend.Buffs));
            Assert.Same(aura, Assert.Single(allied.Buffs));
            Assert.Empty(foe.Buffs);

            // A second environment shares friend with the first. Ending the first environment must
            // strip only its own aura, so friend keeps the outsider's aura while hero and allied
            // lose theirs.
            unit outsider = new unit("H000", owner);
            new UnitAuraEnvironment(new[] { outsider, friend }).BeginInteraction();
            environment.EndInteraction();
            Assert.Empty(hero.Buffs);
            Assert.Same(Assert.Single(outsider.Buffs), Assert.Single(friend.Buffs));
            Assert.Empty(allied.Buffs);
            Assert.Empty(foe.Buffs);
        }
    }
}
