// Stand-in sample map: the program's start input, since no real map can be had here.
globals
    trigger gg_trg_Chat = null
    trigger gg_trg_Timer = null
endglobals

function Trig_Chat_Actions takes nothing returns nothing
    call DisplayTimedTextToPlayer(GetLocalPlayer(), 0, 0, 10, "You said: " + GetEventPlayerChatString())
endfunction

function Trig_Timer_Actions takes nothing returns nothing
    call DisplayTimedTextToPlayer(GetLocalPlayer(), 0, 0, 10, "TRIGSTR_002")
endfunction

function main takes nothing returns nothing
    call DisplayTimedTextToPlayer(GetLocalPlayer(), 0, 0, 10, "TRIGSTR_001")
    set gg_trg_Chat = CreateTrigger()
    call TriggerRegisterPlayerChatEvent(gg_trg_Chat, Player(0), "", false)
    call TriggerAddAction(gg_trg_Chat, function Trig_Chat_Actions)
    set gg_trg_Timer = CreateTrigger()
    call TriggerRegisterTimerEvent(gg_trg_Timer, 1.00, false)
    call TriggerAddAction(gg_trg_Timer, function Trig_Timer_Actions)
endfunction
