/*
 * A chance that, on each successful goal, adds _rewardGameMoney to both GameManager's
 * gameMoneyBonusChance and its chanceCoin; the description shows the gold amount.
 */
using System;
using UnityEngine;

[Serializable]
public class GameMoneyChance : Chance
{
    public int _rewardGameMoney;

    public override string GetDescription()
    {
        return "Golden Ball Chance!\nReward : +" + _rewardGameMoney + "Gold";
    }

    public override void OnGoalSucceeded()
    {
        GameManager.instance.gameMoneyBonusChance += _rewardGameMoney;
        GameManager.instance.chanceCoin += _rewardGameMoney;

    }
}
