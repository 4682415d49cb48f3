/*
 * Loads small map scripts into the shared script executor and checks natives, timers, triggers and
 * language rules by reading back the globals the scripts set. Each test opens the test archives in
 * its constructor, passes a script to RunScript, then reads results through Global and Values.
 * Several tests keep acting on the loaded script afterwards: they call DHJassExecutor.RunFunction,
 * fire chat or trigger events, or sleep while timers run. These rely on the script and its globals
 * staying loaded after RunScript returns. Tests that wait on real timers check ranges rather than
 * exact counts, to allow for scheduling delays.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DotaHIT.Core;
using DotaHIT.DatabaseModel.Abilities;
using DotaHIT.Jass;
using DotaHIT.Jass.Native.Events;
using DotaHIT.Jass.Native.Types;
using DotaHIT.Jass.Types;
using Xunit;
using static DotaHIT.Tests.TestArchives;

namespace DotaHIT.Tests
{
    /// <summary>
    /// Map scripts run as the program runs them; each writes what it reads into globals.
    /// </summary>
    public class ScriptTests
    {
        public ScriptTests()
        {
            // xUnit builds a new instance for every test, so the archives are opened before each
            // test and not once per class.
            Open();
        }

        /// <summary>
        /// Reads elements 0 to count-1 of a global array and converts each one with read. The
        /// sequence is lazy, so the globals are read only when an assertion enumerates it, after
        /// the script has run. For count 3 on b it yields read(b[0]), read(b[1]) and read(b[2]).
        /// </summary>
        static IEnumerable<object> Values(string array, int count, System.Func<DHJassValue, object> read)
        {
            return Enumerable.Range(0, count).Select(k => read(Global(array, k)));
        }

        [Fact]
        public void MathStringAndRandomNatives()
        {
            // The loop draws 200 times: i[2] and i[3] count draws of 0 and of 1, and i[4] counts
            // any GetRandomReal result outside 2 to 3.
            RunScript("""
                globals
                    real array r
                    integer array i
                    string array s
                endglobals
                function main takes nothing returns nothing
                    local integer k = 0
                    local integer draw
                    set r[0] = Sin(1.5707963)
                    set r[1] = Cos(0)
                    set i[0] = StringLength("hello")
                    set s[0] = SubString("abcdef", 1, 4)
                    set s[1] = SubString("abcdef", 4, 99)
                    set s[2] = SubString("abcdef", 3, 2)
                    set s[3] = StringCase("MiXed", true)
                    set s[4] = StringCase("MiXed", false)
                    set i[1] = StringHash("abc") - StringHash("abc")
                    loop
                        exitwhen k == 200
                        set draw = GetRandomInt(0, 1)
                        set i[2 + draw] = i[2 + draw] + 1
                        set r[2] = GetRandomReal(2, 3)
                        if r[2] < 2 or r[2] > 3 then
                            set i[4] = i[4] + 1
                        endif
                        set k = k + 1
                    endloop
                endfunction
                """);
            // Sin of a value just under pi/2 is not exactly 1, so it is compared to six decimal
            // places, while Cos(0) on the next line must be exactly 1.
            Assert.Equal(1, Global("r", 0).RealValue, 6);
            Assert.Equal(1, Global("r", 1).RealValue);
            Assert.Equal(5, Global("i", 0).IntValue);
            // SubString takes a start index and an end index, with the end excluded. So (1, 4) on
            // abcdef gives bcd, an end of 99 past the length stops at the last character and gives
            // ef, and an end before the start gives an empty string. StringCase upper-cases when
            // its flag is true.
            Assert.Equal(new object[] { "bcd", "ef", "", "MIXED", "mixed" }, Values("s", 5, v => v.StringValue));
            // Hashing the same string twice must give the same value, so the difference is 0.
            Assert.Equal(0, Global("i", 1).IntValue);
            Assert.Equal(200, Global("i", 2).IntValue + Global("i", 3).IntValue);
            // Both counts lying in 1 to 199 means each value was drawn at least once; failing by
            // chance would need all 200 draws to be equal.
            Assert.InRange(Global("i", 3).IntValue, 1, 199);
            // Every GetRandomReal result stayed within 2 to 3, so the out-of-range count stays 0.
            Assert.Equal(0, Global("i", 4).IntValue);
        }

        [Fact]
        public void TimersExpireOnceOrPeriodicallyAndStopWhenDestroyed()
        {
            // once fires a single time after 0.3 s and tick every 0.1 s. gone is destroyed right
            // after TimerStart, so its OnOnce must never run.
            RunScript("""
                globals
                    timer once
                    timer tick
                    integer array i
                    real array r
                    boolean expiredIsOnce = false
                endglobals
                function OnOnce takes nothing returns nothing
                    set i[0] = i[0] + 1
                    set expiredIsOnce = GetExpiredTimer() == once
                endfunction
                function OnTick takes nothing returns nothing
                    set i[1] = i[1] + 1
                endfunction
                function Stop takes nothing returns nothing
                    call DestroyTimer(tick)
                    set r[2] = TimerGetElapsed(tick)
                endfunction
                function main takes nothing returns nothing
                    local timer gone = CreateTimer()
                    set once = CreateTimer()
                    call TimerStart(once, 0.3, false, function OnOnce)
                    set r[0] = TimerGetElapsed(once)
                    set r[1] = TimerGetRemaining(once)
                    set tick = CreateTimer()
                    call TimerStart(tick, 0.1, true, function OnTick)
                    call TimerStart(gone, 0.1, false, function OnOnce)
                    call DestroyTimer(gone)
                endfunction
                """);
            // Read right after TimerStart, elapsed is near 0 and remaining is near the 0.3 s
            // timeout; the ranges leave 0.1 s for the time the script takes.
            Assert.InRange(Global("r", 0).RealValue, 0, 0.1);
            Assert.InRange(Global("r", 1).RealValue, 0.2, 0.3);
            // 700 ms lets the 0.3 s one-shot timer fire while the 0.1 s periodic timer keeps
            // ticking.
            Thread.Sleep(700);
            // A count of exactly 1 shows that the one-shot fired once and that gone never ran
            // OnOnce, which would have made it 2. expiredIsOnce shows GetExpiredTimer returned the
            // timer that fired.
            Assert.Equal(1, Global("i", 0).IntValue);
            Assert.True(Global("expiredIsOnce").BoolValue);
            // Once it has expired, a one-shot timer reports the full timeout as elapsed and
            // nothing as remaining.
            timer once = (timer)Global("once").HandleValue;
            Assert.Equal(0.3, once.Elapsed);
            Assert.Equal(0, once.Remaining);
            // At 0.1 s per tick, 700 ms gives about 7 ticks; the wide range allows for timer and
            // thread scheduling delays.
            Assert.InRange(Global("i", 1).IntValue, 3, 8);
            // Stop runs inside the already loaded script: it destroys tick and then reads its
            // elapsed time into r[2].
            DHJassExecutor.RunFunction("Stop");
            int ticks = Global("i", 1).IntValue;
            // No further tick after 300 ms shows that destroying a periodic timer stops it.
            Thread.Sleep(300);
            Assert.Equal(ticks, Global("i", 1).IntValue);
            // After DestroyTimer the global holds no handle, and the elapsed time read afterwards
            // was 0.
            Assert.Null(Global("tick").HandleValue);
            Assert.Equal(0, Global("r", 2).RealValue);
        }

        [Fact]
        public void TriggersRunOnTheirEventsWhileEnabled()
        {
            // t is enabled, disabled and enabled again. expire is registered on both tm, which has
            // no callback, and both, which has one. exact and partial listen for -go from
            // Player(0): exact needs the whole message to equal it, partial only needs the message
            // to contain it.
            RunScript("""
                globals
                    trigger partial
                    boolean array b
                    integer array i
                    string chat
                endglobals
                function OnTimerEvent takes nothing returns nothing
                    set i[0] = i[0] + 1
                endfunction
                function OnExpire takes nothing returns nothing
                    set i[1] = i[1] + 1
                endfunction
                function OnExact takes nothing returns nothing
                    set i[2] = i[2] + 1
                endfunction
                function OnPartial takes nothing returns nothing
                    set i[3] = i[3] + 1
                    set chat = GetEventPlayerChatString()
                endfunction
                function Executed takes nothing returns nothing
                    set i[4] = i[4] + 1
                endfunction
                function DisablePartial takes nothing returns nothing
                    call DisableTrigger(partial)
                endfunction
                function main takes nothing returns nothing
                    local trigger t = CreateTrigger()
                    local trigger exact = CreateTrigger()
                    local trigger expire = CreateTrigger()
                    local timer tm = CreateTimer()
                    local timer both = CreateTimer()
                    set b[0] = IsTriggerEnabled(t)
                    call DisableTrigger(t)
                    set b[1] = IsTriggerEnabled(t)
                    call EnableTrigger(t)
                    set b[2] = IsTriggerEnabled(t)
                    call TriggerRegisterTimerEvent(t, 0.1, false)
                    call TriggerAddAction(t, function OnTimerEvent)
                    call TriggerRegisterTimerExpireEvent(expire, tm)
                    call TriggerAddAction(expire, function OnExpire)
                    call TimerStart(tm, 0.1, false, null)
                    call TimerStart(both, 0.1, false, function OnTimerEvent)
                    call TriggerRegisterTimerExpireEvent(expire, both)
                    call TriggerRegisterPlayerChatEvent(exact, Player(0), "-go", true)
                    call TriggerAddAction(exact, function OnExact)
                    set partial = CreateTrigger()
                    call TriggerRegisterPlayerChatEvent(partial, Player(0), "-go", false)
                    call TriggerAddAction(partial, function OnPartial)
                    call ExecuteFunc("Executed")
                    call ExecuteFunc("NoSuchFunction")
                    call ExecuteFunc("Executed")
                endfunction
                """);
            // A new trigger starts enabled, and DisableTrigger and EnableTrigger switch what
            // IsTriggerEnabled reports.
            Assert.Equal(new object[] { true, false, true }, Values("b", 3, v => v.BoolValue));
            // ExecuteFunc with an unknown name is skipped without stopping main, so Executed runs
            // on both calls and i[4] is 2.
            Assert.Equal(2, Global("i", 4).IntValue);
            // After 400 ms the 0.1 s events have fired. i[0] gets 1 from t's timer event and 1
            // from both's callback. i[1] gets 1 from each timer registered on expire, including
            // tm, which was started with a null callback.
            Thread.Sleep(400);
            // These messages reach the Player(0) triggers. exact counts only the message equal to
            // -go; partial counts -go and the message containing it; other matches neither.
            Current.player.OnChat("-go");
            Current.player.OnChat("let's -go now");
            Current.player.OnChat("other");
            // Player 1's -go is not counted, because both chat events were registered only for
            // Player(0).
            player.players[1].OnChat("-go");
            // GetEventPlayerChatString gives the whole message, not the matched part; this is the
            // last message that partial accepted.
            Assert.Equal("let's -go now", Global("chat").StringValue);
            // After DisablePartial the next -go reaches only exact, which brings i[2] to 2 while
            // i[3] stays at 2.
            DHJassExecutor.RunFunction("DisablePartial");
            Current.player.OnChat("-go");
            Assert.Equal(new object[] { 2, 2, 2, 2 }, Values("i", 4, v => v.IntValue));
        }

        [Fact]
        public void RectsAndBounds()
        {
            RunScript("""
                globals
                    real array r
                endglobals
                function main takes nothing returns nothing
                    local rect box = Rect(-10, 20, 30, 60)
                    local rect world = GetWorldBounds()
                    set r[0] = GetRectMinX(box)
                    set r[1] = GetRectMinY(box)
                    set r[2] = GetRectMaxX(box)
                    set r[3] = GetRectMaxY(box)
                    set r[4] = GetRectCenterX(box)
                    set r[5] = GetRectCenterY(box)
                    set r[6] = GetCameraBoundMinX() - GetRectMinX(world)
                    set r[7] = GetCameraBoundMinY() - GetRectMinY(world)
                    set r[8] = GetCameraBoundMaxX() - GetRectMaxX(world)
                    set r[9] = GetCameraBoundMaxY() - GetRectMaxY(world)
                    set r[10] = GetRectMaxX(world) - GetRectMinX(world)
                endfunction
                """);
            // Rect takes min x, min y, max x and max y, so the box's centre is ((-10+30)/2,
            // (20+60)/2) = (10, 40). The camera bounds are expected to equal the world bounds,
            // giving 0 for r[6] to r[9], and the test map's world is 1000 wide.
            Assert.Equal(new object[] { -10.0, 20.0, 30.0, 60.0, 10.0, 40.0, 0.0, 0.0, 0.0, 0.0, 1000.0 }, Values("r", 11, v => v.RealValue));
        }

        [Fact]
        public void PlayerNatives()
        {
            // RunScript returns the texts shown on screen, which the last assertion compares.
            List<string> shown = RunScript("""
                globals
                    force enemies
                    boolean array b
                    integer array i
                    string array s
                endglobals
                function main takes nothing returns nothing
                    local player p = Player(1)
                    call SetPlayerName(p, "Bob")
                    set s[0] = GetPlayerName(p)
                    set s[1] = GetPlayerName(Player(2))
                    set s[2] = GetPlayerName(Player(16))
                    call SetPlayerTeam(p, 3)
                    call SetPlayerAlliance(Player(3), Player(4), ALLIANCE_SHARED_VISION, true)
                    set b[0] = GetPlayerAlliance(Player(3), Player(4), ALLIANCE_SHARED_VISION)
                    set b[1] = GetPlayerAlliance(Player(4), Player(3), ALLIANCE_SHARED_VISION)
                    set b[2] = GetPlayerAlliance(Player(3), Player(4), ALLIANCE_PASSIVE)
                    call SetPlayerState(p, PLAYER_STATE_RESOURCE_GOLD, 500)
                    call SetPlayerState(p, PLAYER_STATE_RESOURCE_LUMBER, 200)
                    call SetPlayerState(p, PLAYER_STATE_RESOURCE_FOOD_CAP, 9)
                    set i[0] = GetPlayerState(p, PLAYER_STATE_RESOURCE_GOLD)
                    set i[1] = GetPlayerState(p, PLAYER_STATE_RESOURCE_LUMBER)
                    set i[2] = GetPlayerState(p, PLAYER_STATE_RESOURCE_FOOD_CAP)
                    call SetPlayerController(p, MAP_CONTROL_COMPUTER)
                    set b[3] = GetPlayerController(p) == MAP_CONTROL_COMPUTER
                    set b[4] = GetPlayerController(null) == MAP_CONTROL_NONE
                    set i[3] = GetPlayerTechMaxAllowed(p, 'hfoo')
                    call SetPlayerTechMaxAllowed(p, 'hfoo', 12)
                    set i[4] = GetPlayerTechMaxAllowed(p, 'hfoo')
                    call CreateUnit(p, 'hfoo', 0, 0, 0)
                    call CreateUnit(p, 'hfoo', 0, 0, 0)
                    set i[5] = GetPlayerTechCount(p, 'hfoo', true)
                    set i[6] = GetPlayerTechCount(p, 'Hpal', true)
                    set enemies = CreateForce()
                    call SetPlayerAlliance(Player(5), Player(6), ALLIANCE_PASSIVE, true)
                    call ForceEnumEnemies(enemies, Player(5), null)
                    call DisplayTimedTextToPlayer(GetLocalPlayer(), 0, 0, 5, "to me")
                    call DisplayTimedTextToPlayer(p, 0, 0, 5, "to Bob")
                endfunction
                """);
            // An unnamed Player(2) reads as Player2, and Player(16) reads as NoName.
            Assert.Equal(new object[] { "Bob", "Player2", "NoName" }, Values("s", 3, v => v.StringValue));
            // SetPlayerTeam is seen on the C# side as the team field of player.players[1].
            Assert.Equal(3, player.players[1].team);
            // Alliances are one-way. Shared vision set from 3 to 4 does not hold from 4 to 3, and
            // it does not set any other alliance type such as passive. b[4] shows that a null
            // player reads as MAP_CONTROL_NONE.
            Assert.Equal(new object[] { true, false, false, true, true }, Values("b", 5, v => v.BoolValue));
            // The food cap set to 9 is expected to read back 0. A type with no limit set reads -1
            // until SetPlayerTechMaxAllowed sets 12. Two created hfoo units give a tech count of
            // 2, and Hpal, never created, gives 0.
            Assert.Equal(new object[] { 500, 200, 0, -1, 12, 2, 0 }, Values("i", 7, v => v.IntValue));
            List<player> enemies = ((force)Global("enemies").HandleValue).players;
            // ForceEnumEnemies with a null filter adds every player except Player(5) itself and
            // Player(6), which the passive alliance from 5 to 6 makes an ally; that gives 14.
            Assert.Equal(14, enemies.Count);
            Assert.DoesNotContain(player.players[5], enemies);
            Assert.DoesNotContain(player.players[6], enemies);
            // Only the text sent to GetLocalPlayer() is shown; the one sent to Player(1) is not.
            Assert.Equal(new[] { "to me" }, shown);
        }

        [Fact]
        public void GameSpeedAndOrderIds()
        {
            RunScript("""
                globals
                    gamespeed speed
                    integer array i
                endglobals
                function main takes nothing returns nothing
                    set speed = GetGameSpeed()
                    set i[0] = OrderId("smart")
                    set i[1] = OrderId("holdposition")
                    set i[2] = OrderId("nonsense")
                endfunction
                """);
            // The gamespeed handle returned by GetGameSpeed is expected to have the integer value
            // 1.
            Assert.Equal(1, Global("speed").IntValue);
            // An unknown order name gives 0.
            Assert.Equal(new object[] { 851971, 851993, 0 }, Values("i", 3, v => v.IntValue));
        }

        /// <summary>
        /// Calls every event getter from main, outside any event. The next two tests share it: one
        /// runs it directly and one wraps it as a trigger action. chat starts as unset so that a
        /// getter which overwrites it can be seen.
        /// </summary>
        const string EventGetters = """
            globals
                string chat = "unset"
                integer array i
                handle array h
            endglobals
            function main takes nothing returns nothing
                set chat = GetEventPlayerChatString()
                set h[0] = GetExpiredTimer()
                set i[0] = GetIssuedOrderId()
                set i[1] = GetLearnedSkill()
                set h[1] = GetLearningUnit()
                set h[2] = GetManipulatedItem()
                set h[3] = GetSoldItem()
                set i[2] = GetSpellAbilityId()
                set h[4] = GetSpellTargetUnit()
            endfunction
            """;

        [Fact]
        public void EventGettersOutsideAnEventFail()
        {
            // Printed captures what the run writes. All nine getters report their failure, so a
            // failing getter does not stop main.
            string printed = Printed(() => RunScript(EventGetters));
            foreach (string getter in new[] { "GetEventPlayerChatString", "GetExpiredTimer", "GetIssuedOrderId", "GetLearnedSkill", "GetLearningUnit", "GetManipulatedItem", "GetSoldItem", "GetSpellAbilityId", "GetSpellTargetUnit" })
                Assert.Contains(getter + " failed!", printed);
            // The failed chat getter stores null over the initial value, and the failed handle and
            // integer getters store 0.
            Assert.Null(Global("chat").StringValue);
            Assert.Equal(new object[] { 0, 0, 0, 0, 0 }, Values("h", 5, v => v.IntValue));
            Assert.Equal(new object[] { 0, 0, 0 }, Values("i", 3, v => v.IntValue));
        }

        [Fact]
        public void EventGettersReadTheirEventsData()
        {
            // Renames main to Read and appends, after Read's endfunction, a new main that creates
            // trigger h[9] with Read as its action. The script holds only one endfunction, so only
            // that one is replaced. Running it therefore reads nothing until the trigger fires.
            RunScript(EventGetters.Replace("function main", "function Read").Replace("endfunction", """
                endfunction
                function main takes nothing returns nothing
                    set h[9] = CreateTrigger()
                    call TriggerAddAction(h[9], function Read)
                endfunction
                """));
            unit hero = new unit("H000", player.players[0]);
            item loot = new item();
            timer clock = new timer();
            // OnEvent on a triggerevent for h[9] runs Read with this dictionary as the event's
            // data, so each getter reads the entry it is expected to look up.
            new triggerevent((trigger)Global("h", 9).HandleValue).OnEvent(null, new DHJassEventArgs(new Dictionary<string, object>
            {
                { "chatString", "hi" }, { "timer", clock }, { "order", OrderID.stop }, { "skill", new DBABILITY().GetNew("A001") },
                { "unit", hero }, { "item", loot }, { "spell", "AHbz" }
            }));
            Assert.Equal("hi", Global("chat").StringValue);
            // GetLearningUnit and GetSpellTargetUnit both read the unit entry, and
            // GetManipulatedItem and GetSoldItem both read the item entry, so their handles
            // repeat.
            Assert.Equal(new object[] { clock.handle, hero.handle, loot.handle, loot.handle, hero.handle }, Values("h", 5, v => v.IntValue));
            // The skill A001 and the spell string AHbz come back as their ids through
            // DHJassInt.id2int, and the order entry gives its order id.
            Assert.Equal(new object[] { 851972, DHJassInt.id2int("A001"), DHJassInt.id2int("AHbz") }, Values("i", 3, v => v.IntValue));
        }

        [Fact]
        public void ScriptLanguageRules()
        {
            // Besides functions, the script declares a type and a native and holds a comment line,
            // and all of these must load without error.
            RunScript("""
                type gamespeed extends handle
                constant native GetGameSpeed takes nothing returns gamespeed
                globals
                    constant integer HEX = $1F
                    integer array i
                    real array r
                    string array s
                    boolean array b
                endglobals
                function Fact takes integer n returns integer
                    if n <= 1 then
                        return 1
                    endif
                    return n * Fact(n - 1)
                endfunction
                function Sign takes real x returns integer
                    if x < 0 then
                        return -1
                    elseif x == 0 then
                        return 0
                    else
                        return 1
                    endif
                endfunction
                function Half takes integer n returns real
                    return n / 2.0
                endfunction
                // a comment line
                function main takes nothing returns nothing
                    local integer k = 0
                    loop
                        exitwhen k >= 5
                        set i[10 + k] = k * k
                        set k = k + 1
                    endloop
                    set i[0] = HEX + 0x10 + 017 // 31 + 16 + 15
                    set i[1] = 'Hpal'
                    set i[2] = 7 / 2
                    set i[3] = -7 / 2
                    set i[4] = 2 + 3 * 4 - (1 + 1)
                    set i[5] = Fact(5)
                    set i[6] = GetRandomInt(2.9, 2.9)
                    set i[7] = Sign(-5) * 100 + Sign(0) * 10 + Sign(.5)
                    set r[0] = Half(7)
                    set r[1] = 7 / 2.0 + .25
                    set s[0] = "a\"b\\c"
                    set s[1] = "TRIGSTR_001"
                    set s[2] = "a" + null + "b"
                    set b[0] = not false and (1 < 2 or Fact(-1) == 99) and 3 >= 3 and 2 != 3
                    set b[1] = "x" == "x" and "x" != "y" and null == null
                    set b[2] = 1.0 == 1 and true != false
                endfunction
                """);
            // $1F and 0x10 are hexadecimal and a leading 0 makes 017 octal. 'Hpal' packs its four
            // character codes with H in the high byte: 0x48, 0x70, 0x61, 0x6C. 7/2 gives 3 and
            // -7/2 gives -3, so integer division drops the fraction. 2+3*4-2 is 12, and Fact(5) is
            // 120. GetRandomInt(2.9, 2.9) gives 2, so the real arguments are cut to integers. Sign
            // gives -100+0+1 = -99.
            Assert.Equal(new object[] { 62, 0x4870616C, 3, -3, 12, 120, 2, -99 }, Values("i", 8, v => v.IntValue));
            // The loop stores k*k at i[10+k] for k from 0 to 4, so i[14] is 4*4 = 16, which shows
            // the loop ran until exitwhen k >= 5.
            Assert.Equal(16, Global("i", 14).IntValue);
            // An integer divided by a real gives a real: Half(7) = 7/2.0 = 3.5, and with the
            // leading-dot literal 3.5 + .25 = 3.75.
            Assert.Equal(new object[] { 3.5, 3.75 }, Values("r", 2, v => v.RealValue));
            // An escaped quote and an escaped backslash keep one character each. A literal equal
            // to a trigger-string key is replaced by the map's text. null inside a concatenation
            // adds nothing.
            Assert.Equal(new object[] { "a\"b\\c", "Hello", "ab" }, Values("s", 3, v => v.StringValue));
            // b[0] holds even though Fact(-1) returns 1 and not 99, because 1 < 2 already makes
            // the or true. b[2] shows that a real and an integer of equal value compare equal.
            Assert.Equal(new object[] { true, true, true }, Values("b", 3, v => v.BoolValue));
        }

        [Fact]
        public void AnUnknownCallStopsOnlyItsRun()
        {
            string printed = Printed(() => RunScript("""
                globals
                    integer array i
                endglobals
                function Later takes nothing returns nothing
                    set i[2] = 1
                endfunction
                function main takes nothing returns nothing
                    set i[0] = 1
                    call NoSuchNative()
                    set i[1] = 1
                endfunction
                """));
            // The unknown native is reported and main stops at that call: i[0] is set but i[1] is
            // not.
            Assert.Contains("Unknown function 'NoSuchNative'", printed);
            // Later still runs after the failed run, so a failing call ends only its own run and
            // i[2] becomes 1.
            DHJassExecutor.RunFunction("Later");
            Assert.Equal(new object[] { 1, 0, 1 }, Values("i", 3, v => v.IntValue));
            // For a name with no function, TryCallFunction returns false instead of throwing.
            Assert.False(DHJassExecutor.TryCallFunction("NoSuchNative", out DHJassValue value));
        }

        [Fact]
        public void ABadScriptIsRefusedWithItsLine()
        {
            var error = Assert.Throws<System.FormatException>(() => DHJassExecutor.Load("function main takes nothing returns nothing\n    set x = \nendfunction"));
            Assert.Contains("line 2", error.Message);
            // A function with no endfunction is refused too.
            Assert.Throws<System.FormatException>(() => DHJassExecutor.Load("function main takes nothing returns nothing\n    call f()\n"));
        }

        [Fact]
        public void NativesIgnoreWrongAndNullHandles()
        {
            // Each native gets null or a handle of the wrong type: a timer where a rect, trigger
            // or unit is expected, a player where a widget is expected, and a trigger where a
            // timer is expected.
            string printed = Printed(() => RunScript("""
                globals
                    real array r
                    boolean array b
                    handle array h
                    string name
                    boolean finished = false
                endglobals
                function main takes nothing returns nothing
                    local timer t = CreateTimer()
                    local trigger trig = CreateTrigger()
                    set r[0] = GetRectMinX(t)
                    set r[1] = GetWidgetLife(Player(0))
                    set r[2] = TimerGetRemaining(trig)
                    set b[0] = IsTriggerEnabled(t)
                    set b[1] = GetPlayerAlliance(null, Player(0), ALLIANCE_PASSIVE)
                    call DestroyTimer(null)
                    call DestroyTimer(trig)
                    call TimerStart(trig, 1, false, null)
                    call EnableTrigger(t)
                    set h[0] = TriggerRegisterTimerEvent(null, 1, false)
                    set h[1] = TriggerRegisterPlayerChatEvent(trig, null, "x", true)
                    set h[2] = TriggerRegisterTimerExpireEvent(trig, trig)
                    set h[3] = GetOwningPlayer(null)
                    set h[4] = Player(-1)
                    set name = GetUnitName(t)
                    call ForceEnumEnemies(null, Player(0), null)
                    call SetWidgetLife(t, 5)
                    call SetPlayerState(null, PLAYER_STATE_RESOURCE_GOLD, 5)
                    set finished = true
                endfunction
                """));
            // No error is printed, and finished shows main ran to its end, so these calls neither
            // fail nor stop the run.
            Assert.DoesNotContain("error", printed);
            Assert.True(Global("finished").BoolValue);
            // Wrong or null handles give 0.0 for reals, false for booleans and a 0 handle,
            // Player(-1) included; GetUnitName on a timer gives NoName.
            Assert.Equal(new object[] { 0.0, 0.0, 0.0 }, Values("r", 3, v => v.RealValue));
            Assert.Equal(new object[] { false, false }, Values("b", 2, v => v.BoolValue));
            Assert.Equal(new object[] { 0, 0, 0, 0, 0 }, Values("h", 5, v => v.IntValue));
            Assert.Equal("NoName", Global("name").StringValue);
        }
    }
}
