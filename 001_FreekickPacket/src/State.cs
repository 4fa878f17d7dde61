/*
 * Represents one state of a StateMachine together with a table that maps integer input IDs to
 * destination states. Input looks the ID up and asks the owning machine to change to that state.
 * Subclasses override the empty enter, leave and update hooks.
 */
using System.Collections;

public class State
{
    protected StateMachine _stateMachine;
    protected int _ID;

    protected float _stateBeginTime;
    protected float _stateEndTime;

    protected ArrayList _transitionTable = new ArrayList();

    public State(StateMachine stateMachine, int ID)
    {
        _stateMachine = stateMachine;
        _ID = ID;

        // The table starts with 20 empty slots, for input IDs 0 to 19.
        for (int i = 0; i < 20; ++i)
        {
            _transitionTable.Add(null);
        }
    }

    public float stateBeginTime
    {
        get { return(_stateBeginTime); }
        set { _stateBeginTime = value; }
    }

    public float stateEndTime
    {
        get { return(_stateEndTime); }
        set { _stateEndTime = value; }
    }

    public int ID
    {
        get { return(_ID); }
    }

    public void SetStateChangeByInput(int inputID, State destState)
    {
        if (inputID >= _transitionTable.Count)
        {
            // The table grows past the new ID. For example, input ID 25 makes 35 slots, and the
            // existing entries are kept.
            ResizeTable(inputID + 10);
        }

        _transitionTable[inputID] = destState;
    }

    protected void ResizeTable(int size)
    {
        ArrayList list = new ArrayList(size);

        int i;
        for (i = 0; i < _transitionTable.Count; ++i)
        {
            list.Add(_transitionTable[i]);
        }

        for (;i < size; ++i)
        {
            list.Add(null);
        }

        _transitionTable = list;
    }

    /// <summary>
    /// IDs outside the table, and IDs with no destination set, are ignored.
    /// </summary>
    public virtual void Input(int inputID)
    {
        if (inputID >= _transitionTable.Count)
        {
            return;
        }

        State state = (State)_transitionTable[inputID];

        if (state != null)
        {
            _stateMachine.ChangeState(state);
        }
    }

    public virtual void OnEnterState()
    {

    }

    public virtual void OnLeaveState()
    {

    }

    public virtual void Update()
    {

    }

    public virtual void FixedUpdate()
    {

    }
}
