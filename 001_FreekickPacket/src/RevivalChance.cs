/*
 * Restores lives in arcade mode or time in time attack mode, and is never offered in any other
 * mode. CheckSelection requires the player to have already lost at least the reward amount before
 * deferring to the base check. OnGoalSucceeded then grants the reward, capped at the starting
 * amount.
 */
using UnityEngine;
using System;

[Serializable]
public class RevivalChance : Chance
{
	public int		_rewardLife;
	public int		_rewardTime;

	public override bool CheckSelection()
	{
		GameMode gameMode = GameManager.instance.curGameMode;
		
		if (gameMode.modeID == (int)GameManager.GameModeID.ARCADE)
		{
			ArcadeMode arcadeMode = (ArcadeMode)gameMode;
			
			// For example, _life 3 with 1 life left and a reward of 1 means 2 lives lost, so the
			// check passes.
			if (arcadeMode._life - arcadeMode.lifeRemains < _rewardLife)
			{
				return false;
			}
		}
		else if (gameMode.modeID == (int)GameManager.GameModeID.TIME_ATTACK)
		{
			TimeAttackMode timeAttackMode = (TimeAttackMode)gameMode;
			
			if (timeAttackMode._timeOnStart - timeAttackMode.timeLeft < _rewardTime)
			{
				return false;
			}
		}
		else
		{
			return false;
		}

		return base.CheckSelection();
	}

	public override string GetDescription()
	{
		GameMode gameMode = GameManager.instance.curGameMode;
		
		if (gameMode.modeID == (int)GameManager.GameModeID.ARCADE)
		{
			return "Revival Chance!\nReward : Life +" + _rewardLife;
		}
		else if (gameMode.modeID == (int)GameManager.GameModeID.TIME_ATTACK)
		{
			return "Revival Chance!\nReward : +" + _rewardTime + "sec Time";
		}

		return string.Empty;
	}
	
	public override void OnGoalSucceeded()
	{
		GameMode gameMode = GameManager.instance.curGameMode;
		
		if (gameMode.modeID == (int)GameManager.GameModeID.ARCADE)
		{
			ArcadeMode arcadeMode = (ArcadeMode)gameMode;
			// The cap keeps lives at or below _life, but chanceLife records the full reward even
			// when capped.
			arcadeMode.lifeRemains = Mathf.Min(arcadeMode.lifeRemains + _rewardLife, arcadeMode._life);
			GameManager.instance.chanceLife = _rewardLife;
		}
		else if (gameMode.modeID == (int)GameManager.GameModeID.TIME_ATTACK)
		{
			TimeAttackMode timeAttackMode = (TimeAttackMode)gameMode;
			// Time is likewise capped at _timeOnStart, and chanceTime records the full reward.
			timeAttackMode.timeLeft = Mathf.Min(timeAttackMode.timeLeft + _rewardTime, timeAttackMode._timeOnStart);
			GameManager.instance.chanceTime = _rewardTime;
		}
	}
}
