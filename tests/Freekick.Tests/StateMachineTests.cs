using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class StateMachineTests
{
    class LogState : State
    {
        public List<string> log;
        public LogState(StateMachine sm, int id, List<string> log) : base(sm, id) { this.log = log; }
        public override void OnEnterState() { log.Add("enter" + ID); }
        public override void OnLeaveState() { log.Add("leave" + ID); }
        public override void Update() { log.Add("update" + ID); }
    }

    [Fact]
    public void InputFollowsTableLeavesEntersAndStamps()
    {
        var log = new List<string>();
        var sm = new StateMachine();
        State a = sm.AddState(new LogState(sm, 1, log));
        State b = sm.AddState(new LogState(sm, 2, log));
        a.SetStateChangeByInput(2, b);
        b.stateBeginTime = -1f;

        sm.CurState = a;                // setting does not enter
        Assert.Empty(log);
        sm.Input(3);                    // no transition for 3
        Assert.Same(a, sm.CurState);
        sm.Input(2);
        Assert.Equal(new[] { "leave1", "enter2" }, log);
        Assert.Equal(2, sm.GetCurStateID());
        Assert.Equal(Time.time, b.stateBeginTime);
        sm.Update();
        Assert.Equal("update2", log[2]);
    }

    [Fact]
    public void ChangeByIdAndClear()
    {
        var log = new List<string>();
        var sm = new StateMachine();
        sm.AddState(new LogState(sm, 1, log));
        sm.AddState(new LogState(sm, 5, log));
        Assert.Equal(-1, sm.GetCurStateID());
        sm.ChangeStateByID(5);
        Assert.Equal(new[] { "enter5" }, log);
        Assert.Same(sm.GetState(5), sm.CurState);
        sm.Clear();
        Assert.Null(sm.GetState(1));
        Assert.Equal(-1, sm.GetCurStateID());
    }
}
