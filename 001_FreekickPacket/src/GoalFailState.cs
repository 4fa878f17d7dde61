/*
 * Handles a missed shot. AI stops and all athletes idle, and the mode, chance and event handler
 * are told. A random fail sequence is scheduled one second later, ball camera work is removed and
 * time scale is reset. Outside matchup mode a new turn starts after 3.5 seconds; leaving the state
 * ends the sequence and removes its operation if one was added.
 */
using UnityEngine;

public class GoalFailState : GameState
{
	protected Scheduler.IOperation _seqOP = null;
	
	public GoalFailState(int ID) : base(ID) {}
	
	public override void OnEnterState()
	{		
		AthleteManager.instance.ActivateAI(Athlete.Type.ATTACKER, false);
		AthleteManager.instance.ActivateAI(Athlete.Type.DEFENDER, false);
		AthleteManager.instance.SetInputToAllAthlete(Athlete.StateID.IDLE);

		GameManager gm = GameManager.instance;
		gm.curGameMode.OnGoalFailed();
		if(gm.curChance != null)
		{
			gm.curChance.OnGoalFailed();
		}
		
		GameManager.eventHandler.OnGoalFailed();
		
		GameObject[] seqs = Constants.instance._goalFailSequences;
		int selected = CommonAction.RandomValue(0, seqs.Length-1);
		if(selected < seqs.Length)
		{
			_seqOP = Scheduler.instance.AddOperation(new BeginSequence( seqs[selected] ), 1.0f);
		}
		Scheduler.instance.RemoveAllOperationOfID(Ball.CAMERAWORK_OP_ID);
		
		TimeScaleManager.instance.SetTimeScale(1.0f);
	}
	
	public override void OnLeaveState()
	{
		GameManager.instance.EndCurSequence();
		GUIEventHandler1.instance.ShowSkipButton(false);
		if( _seqOP != null )
		{
			// The handle is cleared so a later leave does not try to remove the same operation
			// again.
			Scheduler.instance.RemoveOperation( _seqOP );
			_seqOP = null;
		}
	}
	
	public override void Update()
	{
		if(Time.time - _stateBeginTime > 3.5 &&
				GameManager.instance.curModeID != (int)GameManager.GameModeID.MATCHUP)
		{
			GameManager.instance.NewTurn();
		}
	}
}
