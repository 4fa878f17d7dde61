/*
 * Each new turn switches on the ball and ground power-shoot effects and makes panel and goalkeeper
 * colliders triggers, so they no longer physically block the ball. OnUnselected switches the
 * effects off.
 */
using UnityEngine;
using System;

[Serializable]
public class PowerShootChance : Chance
{
	public override void OnNewTurn()
	{
		Ball.instance.SetPowerShootBallEffect(true);
		Ball.instance.SetPowerShootGroundEffect(true);
		AthleteManager.instance.ChangePanelCollidersTriggerProperty(true);
		AthleteManager.instance.ChangeAthleteCollidersTriggerProperty(Athlete.Type.GOAL_KEEPER, true);
	}
	
	public override void OnUnselected()
	{
		Ball.instance.SetPowerShootBallEffect(false);
		Ball.instance.SetPowerShootGroundEffect(false);
	}

	public override string GetDescription()
	{
		return "Power Shoot Chance!";
	}
}
