/*
 * Runs the online head-to-head mode. Each new turn takes its situation from the network situation
 * table, sets the goalkeeper's gender and outfit from the opponent's costume, and logs a turn
 * start. Goal results change score and coins only on the local player's turn, where the kick is
 * also broadcast. Each result stores its time, and Update requests the next turn once ceremonyTime
 * has passed.
 */
using UnityEngine;
using System.Collections;

public class MatchupMode : GameMode
{
	/// <summary>
	/// This is set to -1 on game start and is raised at the top of OnNewTurn, so the first turn
	/// reads table entry 0.
	/// </summary>
	protected int _turn		= 0;
	public    float ceremonyTime = 4f;
	protected float lastGoalTime = -1f;
	
	public int curSituationIndex
	{
		get{
			// A negative turn maps to situation 0; otherwise the turn wraps around the table, e.g.
			// turn 5 with a 4-entry table reads entry 1.
			if(0 > _turn)
				return 0;
			return NetEventHandler.instance.matchupSituationTable[_turn%NetEventHandler.instance.matchupSituationTable.Length];
		}
	}
	
	protected void Update()
	{
		Debug.Log("");
		
		// -1 means no result is waiting. With a goal at 10 s and the default 4 s ceremony, a new
		// turn is requested from 14 s on until OnNewTurn sets this back to -1.
		if(lastGoalTime != -1 && lastGoalTime + ceremonyTime < Time.time)
		{	// 유효
			GameManager.instance.NewTurn();
		}
	}
	
	public override void OnGameStart()
	{
		base.OnGameStart();
		Debug.Log("OnGameStart");
		
		_turn = -1;
		
		CologBinding.OnGameplayBegin("M");
	}
	
	public override void OnGameOver()
	{
		base.OnGameOver();
		
		CologBinding.OnGameplayEnd();
	}
	
	public override void OnScoreChanged( int oldScore, int newScore )
	{
	}
	
	public override void OnBestScoreChanged ( int oldScore, int newScore, bool bAnim )
	{
	}
	
	public override void OnNewTurn()
	{
		base.OnNewTurn();
		_turn++;
		Debug.Log("OnNewTurn");
		
		GameManager gm = GameManager.instance;
		FreekickPacket.CostumeInfo info = NetEventHandler.instance._opponentCostume;
		
		gm.SelectChance();
		// GK성별 체크
        GameManager.instance._gkGender = (Constants.instance.GetShopItem(info._face)._gender == ShopItemData.GENDER_BOY)? ShopItemData.GENDER_BOY : ShopItemData.GENDER_GIRL;
		// 상황 설정
		GameManager.instance.SelectSituation(curSituationIndex);
	
		Debug.Log("OnNewTurn situationIndex="+curSituationIndex);

		lastGoalTime = -1;
		
		// GK복장변경
		Athlete athlete = AthleteManager.instance.GetFirstAthlete(Athlete.Type.GOAL_KEEPER);
		if(athlete != null)
		{
	    	ArrayList items = new ArrayList();
			items.Add((int)info._face);
	        items.Add((int)info._hair);
	        items.Add((int)info._skin);
	        items.Add((int)info._jersey);
	        items.Add((int)info._pants);
	        items.Add((int)info._shoes);
	        items.Add((int)info._glove);
	        items.Add((int)info._expression);
	        items.Add((int)info._acc);
	        athlete.multiparts.Refresh(null, Constants.instance.GetMultipartsElements((int[])items.ToArray(typeof(int))));
		}
		
		BlackboxRecorder._instance.OnMatchupTurnStart();
	}
	
	public override void OnGoalSucceeded()
	{
		GameplayPhase gp = NetEventHandler.instance._gameplayPhase;
		
		// Score and goal coins are changed only on the local player's own turn; the opponent's
		// goals are still timed and logged below.
		if(gp.isMyTurn)
		{	// 내턴에만...
			int prevStageScore = GameManager.instance.stageScore;
			base.OnGoalSucceeded();
			// The gain is the stage score difference around the base handler, so the phase is
			// given the old score and the delta.
			int deltaScore = GameManager.instance.stageScore - prevStageScore;
			gp.MyScoreChanged(prevStageScore, deltaScore);
			gp.SendBroadcastKick(true);
			
			GameManager.instance.gameMoneyBonusDefault += Constants.instance._goalCoinBonus;
			GameManager.instance.chanceCoin += Constants.instance._goalCoinBonus;
		}
		
		lastGoalTime = Time.time;	// 골시퀀스 대기...
		
		CologBinding.OnStageResult(GameManager.instance.selectedSituation._index, true);		
	}
	
	public override void OnGoalFailed()
	{
		GameplayPhase gp = NetEventHandler.instance._gameplayPhase;
		
		if(gp.isMyTurn)
		{
			base.OnGoalFailed();
			gp.SendBroadcastKick(false);
		}
		
		lastGoalTime = Time.time;	// 골시퀀스 대기...
		
		CologBinding.OnStageResult(GameManager.instance.selectedSituation._index, false);
	}
	
	public override void OnAttackerShoot()
	{
		base.OnAttackerShoot();
		GameplayPhase gp = NetEventHandler.instance._gameplayPhase;
		gp.OnAttackerShoot();
	}
}
