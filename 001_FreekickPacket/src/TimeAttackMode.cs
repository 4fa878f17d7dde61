/*
 * Runs a countdown mode. The game starts with _timeOnStart seconds, and each goal adds
 * _rewardTimeOnGoal plus the goal coin bonuses. Update counts down outside the goal-result states
 * and ends the game at zero. Each turn picks a chance and a situation with a boy goalkeeper, and
 * the time gauge is refreshed every 0.2 seconds at most.
 */
using UnityEngine;

public class TimeAttackMode : GameMode
{
	public   float _rewardTimeOnGoal;
	public   float _timeOnStart = 100;
	
	protected float _timeLeft = 0;
	protected float _lastCheckTime = 0;
	
	public float timeLeft
	{
		get{ return _timeLeft; }
		set{ _timeLeft = value; }
	}
	
	public override void OnGameStart()
	{
		base.OnGameStart();
		
		this.enabled = true;
		
		_timeLeft   = _timeOnStart;
		
		GameManager.instance.SelectChance();
		GameManager.instance._gkGender = ShopItemData.GENDER_BOY; // GK성별 체크
		GameManager.instance.SelectSituation();
		UpdateTimeGuage();
	}
	
	public override void OnGameOver()
	{
		base.OnGameOver();
		
		this.enabled = false;
	}
	
	public override void OnNewTurn()
	{
		base.OnNewTurn();
		
		GameManager gm = GameManager.instance;
		gm.SelectChance();
		GameManager.instance._gkGender = ShopItemData.GENDER_BOY; // GK성별 체크
		gm.SelectSituation();
	}
	
	public override void OnGoalSucceeded()
	{
		base.OnGoalSucceeded();
		_timeLeft += _rewardTimeOnGoal;
		UpdateTimeGuage();
		GameManager.instance.gameMoneyBonusDefault += Constants.instance._goalCoinBonus;
		GameManager.instance.chanceCoin += Constants.instance._goalCoinBonus;
	}
	
	public override void OnGoalFailed()
	{
		base.OnGoalFailed();	
	}
	
	protected void Update()
	{
		int stateID = GameManager.instance.curStateID;
		// The clock stops during the goal success and fail states, so the result sequences don't
		// use up time.
		if( stateID != (int)GameManager.GameStateID.GOAL_SUCCEED &&
		    stateID != (int)GameManager.GameStateID.GOAL_FAIL )
		{
		    _timeLeft -= Time.deltaTime;
	        if(_timeLeft < 0)
	        {
	            _timeLeft = 0;
	            GameManager.instance.GameOver();
	        }
		}
		
		// UI refresh
		if(Time.time - _lastCheckTime >= 0.2f)
		{
			UpdateTimeGuage();
			_lastCheckTime = Time.time;
		}
	}
	
	protected void UpdateTimeGuage()
	{
		// The gauge shows the clamped share of the start time, e.g. 130 of 100 seconds after
		// rewards shows 1 and 25 shows 0.25.
		float rate = timeLeft / _timeOnStart;
		if(rate > 1.0f)	rate = 1.0f;
		else if(rate < 0.0f)	rate = 0.0f;
		GUIEventHandler1.instance.SetTimeGuageValue(rate);
	}
}
