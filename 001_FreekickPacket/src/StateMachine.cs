using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds states by ID and runs the current one. Setting CurState directly does not enter it;
/// ChangeState leaves the old state, stamps the new one's begin time and enters it.
/// </summary>
public class StateMachine
{
    protected Dictionary<int, State> _states = new Dictionary<int, State>();
    protected State _curState;

    public State CurState
    {
        get { return _curState; }
        set { _curState = value; }
    }

    public State AddState(State state)
    {
        _states[state.ID] = state;
        return state;
    }

    public State GetState(int ID)
    {
        State state;
        _states.TryGetValue(ID, out state);
        return state;
    }

    public void Clear()
    {
        _states.Clear();
        _curState = null;
    }

    public int GetCurStateID()
    {
        // -1 while no state is current.
        return (_curState != null) ? _curState.ID : -1;
    }

    public void ChangeState(State state)
    {
        if (_curState != null)
        {
            _curState.OnLeaveState();
        }

        _curState = state;
        _curState.stateBeginTime = Time.time;
        _curState.OnEnterState();
    }

    public void ChangeStateByID(int ID)
    {
        ChangeState(GetState(ID));
    }

    /// <summary>
    /// The current state looks the input up in its transition table.
    /// </summary>
    public void Input(int inputID)
    {
        if (_curState != null)
        {
            _curState.Input(inputID);
        }
    }

    public void Update()
    {
        if (_curState != null)
        {
            _curState.Update();
        }
    }

    public void FixedUpdate()
    {
        if (_curState != null)
        {
            _curState.FixedUpdate();
        }
    }
}
