/*
 * Chance with a ball speed multiplier field; its turn and unselect hooks do nothing.
 */
using UnityEngine;
using System;

[Serializable]
public class MachShootChance : Chance
{
	public float _ballSpeedMultiplier;
	
	public override void		OnNewTurn()
	{
	}

	public override void		OnUnselected()
	{
	}
	
	public override string	GetDescription()
	{
		return "Mach Shoot Chance!";
	}
}
