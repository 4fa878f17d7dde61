/*
 * A chance that, on a successful goal, sets GameManager.chanceBonus to _bonusScore, shown as a
 * score multiplier.
 */
using System;
using UnityEngine;

[Serializable]
public class ExtraScoreChance : Chance
{
    public int _bonusScore;

    public override string GetDescription()
    {
        return "Extra Score Chance!\nReward : Goal Score x" + _bonusScore;
    }

    public override void OnGoalSucceeded()
    {
        GameManager.instance.chanceBonus = _bonusScore;
    }
}
