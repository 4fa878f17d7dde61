/*
 * Handles a goal in the same way as the fail state, but the chance is told before the mode. A
 * random celebration sequence is scheduled one second later. Outside matchup mode a new turn
 * starts after six seconds. Leaving the state ends the sequence and removes its pending operation.
 */
using UnityEngine;

public class GoalSucceedState : GameState
{
	protected Scheduler.IOperation _seqOP = null;

	public GoalSucceedState(int ID) : base(ID) {}
	
	public override void OnEnterState()
	{
		AthleteManager.instance.ActivateAI(Athlete.Type.ATTACKER, false);
		AthleteManager.instance.ActivateAI(Athlete.Type.DEFENDER, false);
		AthleteManager.instance.SetInputToAllAthlete(Athlete.StateID.IDLE);
		
		GameManager gm = GameManager.instance;
		
		if(gm.curChance != null)
		{
			gm.curChance.OnGoalSucceeded();
		}
		
		gm.curGameMode.OnGoalSucceeded();


		GameManager.eventHandler.OnGoalSucceeded();
		
		// The plain goal pool is replaced only when the technique score equals the wonderful or
		// incredible value exactly; any other score keeps it.
		GameObject[] seqs = Constants.instance._goalSucceedSequences;
		
		// 기술에 걸린 상태라면
		if(GameManager.eventHandler.techniqueScore == Constants.instance._wonderfulTechniqueScore)
		{
			seqs = Constants.instance._goalWonderfulSequences;
		}
		else if(GameManager.eventHandler.techniqueScore == Constants.instance._incredibleTechniqueScore)
		{
			seqs = Constants.instance._goalIncredibleSequences;
		}
		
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
		if(_seqOP != null)
		{
			Scheduler.instance.RemoveOperation( _seqOP );
			_seqOP = null;
		}
	}
	
	public override void Update()
	{
		if(Time.time - _stateBeginTime > 6f &&
				GameManager.instance.curModeID != (int)GameManager.GameModeID.MATCHUP)
		{
			GameManager.instance.NewTurn();
		}
	}
}
