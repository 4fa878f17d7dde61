/*
 * Runs a three-round training level with a life count. Goals raise the round and misses cost a
 * life, and the outcome is acted on at the next turn. Below three rounds a success loads the next
 * round. At three, the game ends, the result sequence and panel are scheduled, a better score is
 * saved, the next level is unlocked and coins are paid for newly earned stars. Running out of
 * lives ends the game with a fail sequence and an empty result.
 */
using UnityEngine;

public class TrainingMode : GameMode
{
	public int _life = 3;
	
	protected int _lifeRemains;
	protected int _round;

	/// <summary>
	/// Red and green object collision counts are set from outside through the properties and zeroed
	/// at each new turn.
	/// </summary>
	protected int _redObjCollided = 0;
	protected int _greenObjCollided = 0;
	protected bool _lastSucceed = false;
	
	public int redObjCollided{
		get{ return _redObjCollided; }
		set{ _redObjCollided = value; }
	}
	
	public int greenObjCollided{
		get{ return _greenObjCollided; }
		set{ _greenObjCollided = value; }
	}
	
	public override void OnGameStart()
	{
		Debug.Log("OnGameStart");
		
		base.OnGameStart();
		
		_lifeRemains = _life;
		_round = 0;
		
		GameManager.instance._gkGender = ShopItemData.GENDER_BOY;
		
		GUIEventHandler1.instance.SetTrainingLostBallCount(0);
	
		CologBinding.OnGameplayBegin("T");
	}
	
	public override void OnGameOver()
	{
		base.OnGameOver();
		
		CologBinding.OnGameplayEnd();
	}
	
	public override void OnNewTurn()
	{
		base.OnNewTurn();
		
		_redObjCollided = 0;
		_greenObjCollided = 0;
		
		// The last goal or miss decides the next step here, since the goal handlers only record
		// it.
		if(_lastSucceed)
		{
			ProcessSucceed();
		}
		else
		{
			GameManager gm = GameManager.instance;
			gm.SelectChance();	// SituationID = 0
			
			ProcessFailed();
		}
	}
	
	public override void OnGoalSucceeded()
	{
		base.OnGoalSucceeded();
		
		_lastSucceed = true;
		_round++;
	}
	
	public override void OnGoalFailed()
	{
		base.OnGoalFailed();	
		
		_lastSucceed = false;
		_lifeRemains--;
	}
	
	/// <summary>
	/// Maps a score to stars: 0 or less gives 0, below 700 gives 1, below 1300 gives 2, otherwise
	/// 3; e.g. 1000 gives 2.
	/// </summary>
	public static int GetStarsOfScore(int score)
	{
		// 별 하나당 몇 pt인가?
		if(score <= 0) return	0;
		else if(score < 700)	return 1;
		else if(score < 1300)	return 2;
		return 3;
	}
	
	protected void ProcessSucceed()
	{
		GameManager gm = GameManager.instance;
		
		// _round counts goals, so the first and second goals load the next round and the third
		// ends the level.
		if(_round < 3)
		{
			GameManager.instance.SelectChance();	// SituationID = 0
			
			// 3라운드 중 2라운드 이하면
			GameManager.instance.SelectTrainingLevel(gm.selectedTrainingLevel, _round);
		}
		else
		{
			GameManager.eventHandler.OnTrainingSucceeded();
			
			gm.GameOver();
			
			// 시퀀스 끝나고 (1초 후) 결과 창 띄우기
			float sequenceDuration = BeginResultScene(1, 1.0f);			
			Scheduler.instance.AddOperation(new BringTrainingResultPanel(), sequenceDuration + 1.0f);
			SoundManager.instance.PlaySound((int)SoundManager.SET1.AUDIO, (int)SoundManager.SET1.GOAL_SUCCESS);
			
			if(gm.stageScore > SaveData.GetTrainingLevelScore(gm.selectedTrainingLevel) )
				SaveData.SetTrainingLevelScore(gm.selectedTrainingLevel, gm.stageScore);
			
			// A negative saved score marks the next level as locked, and setting it to 0 opens it.
			if(SaveData.GetTrainingLevelScore(gm.selectedTrainingLevel+1) < 0)
			{	// 다음 레벨이 로크였다면...
				SaveData.SetTrainingLevelScore(gm.selectedTrainingLevel+1, 0);
			}
			
			// 별 추가보상 검사
			int trainingStarBonusCoin = 0;
			int curStars = GetStarsOfScore(gm.stageScore);
			int prevStars = SaveData.GetTrainingLevelStar(gm.selectedTrainingLevel);
			// Each star tier newly reached pays its bonus once; e.g. going from 1 saved star to 3
			// pays the 2- and 3-star bonuses.
			if(curStars > prevStars)
			{
				// 1스타 트레이닝
				if(curStars >= 1 && prevStars < 1)
					trainingStarBonusCoin += Constants.instance._trainingStar1CoinBonus;

				// 2스타 트레이닝
				if(curStars >= 2 && prevStars < 2)
					trainingStarBonusCoin += Constants.instance._trainingStar2CoinBonus;
				
				// 3스타 트레이닝
				if(curStars >=3 && prevStars < 3)
					trainingStarBonusCoin += Constants.instance._trainingStar3CoinBonus;
				
				SaveData.SetTrainingLevelStar(gm.selectedTrainingLevel, curStars);
			}
			
			// 별통 추가보상은 지급하고 끝
			if(trainingStarBonusCoin > 0)
			{
				Debug.Log("TrainingStar Coin Bonus coin="+trainingStarBonusCoin);
				SaveData.SetGameMoney(SaveData.GetGameMoney() + trainingStarBonusCoin);	
			}
			
			ResultTrainingGroup._isSucceeded = true;
			ResultTrainingGroup._score = gm.stageScore;
			ResultTrainingGroup._starCount = GetStarsOfScore(gm.stageScore);
			ResultTrainingGroup._coin = trainingStarBonusCoin;
		}
	}
	
	protected void ProcessFailed()
	{
		GameManager gm = GameManager.instance;
		
		// The lost-ball count is the lives used, e.g. 3 lives with 1 left shows 2.
		GUIEventHandler1.instance.SetTrainingLostBallCount(_life-_lifeRemains);
		
		if(_lifeRemains <= 0)
		{
			GameManager.eventHandler.OnTrainingFailed();
		
			gm.GameOver();
			
			// 팅기는 사운드 플레이
			SoundManager.instance.PlaySound((int)SoundManager.SET1.AUDIO, (int)SoundManager.SET1.GROUND_BOUNCE_BEGIN);
			
			// 시퀀스 끝나고 (1초 후) 결과 창 띄우기
			float sequenceDuration = BeginResultScene(2, 1.0f);			
			Scheduler.instance.AddOperation(new BringTrainingResultPanel(), sequenceDuration+1.0f);
			
			ResultTrainingGroup._isSucceeded = false;
			ResultTrainingGroup._score = 0;
			ResultTrainingGroup._starCount = 0;
			ResultTrainingGroup._coin = 0;
		}
		else
		{
			GameManager.instance.SelectTrainingLevel(gm.selectedTrainingLevel, _round);
		}
	}
	
	protected float BeginResultScene(uint resourceIndex, float delayTime)
	{
		// This schedules a random sequence from the resource group after delayTime and returns its
		// duration, or 0 when the resource or its Sequence is missing. The callers schedule the
		// panel at duration plus one second, which with the one-second delay is when the sequence
		// ends.
		GameObject res = (GameObject)ResourceManager.instance.GetRandomResource(resourceIndex);
		if(res != null)
		{
			Scheduler.instance.AddOperation(new BeginSequence( res ), delayTime);
			Sequence _seq = (Sequence)res.GetComponent(typeof(Sequence));
			if(_seq != null)
			{
				return _seq._duration;
			}
		}

		return 0f;
	}
}
