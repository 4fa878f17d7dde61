/*
 * Counts ball hits on a green target: a ball collision during training mode increments the mode's
 * green counter, and other modes ignore it.
 */
using UnityEngine;

public class ExerciseObjGreen : MonoBehaviour
{
	void Start()
	{
	}
	
	public void OnCollisionEnter(Collision collisionInfo)
	{
		if (collisionInfo.gameObject == Ball.instance.gameObj)
		{
			Debug.Log("GreenObj Collided with Ball!!");

			GameMode gameMode = GameManager.instance.curGameMode;

			if (gameMode.modeID == (int)GameManager.GameModeID.TRAINING)
			{
				TrainingMode trainingMode = (TrainingMode)gameMode;
				trainingMode.greenObjCollided++;
			}
		}
	}
}
