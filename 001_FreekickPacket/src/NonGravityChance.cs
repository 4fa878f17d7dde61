/*
 * While selected, the ball has gravity off and is lifted to height 0.15 each new turn;
 * OnUnselected turns gravity back on.
 */
using UnityEngine;
using System;

[Serializable]
public class NonGravityChance : Chance
{
	public override void OnNewTurn()
	{
		Ball ball = Ball.instance;
		
		ball.rigidbody.useGravity = false;

		Vector3 ballPos = ball.TM.position;
		ballPos.y = 0.15f;
		ball.TM.position = ballPos;
	}
	
	public override void OnUnselected()
	{
		Ball.instance.rigidbody.useGravity = true;
	}
	
	public override string GetDescription()
	{
		return "No Gravity Chance!";
	}
}
