/*
 * Turns a ball collision with this object into a failed goal check on the game manager; other
 * colliders are ignored.
 */
using UnityEngine;

public class GameBound : MonoBehaviour
{
    #region Method

    // Constructor
    public GameBound()
    {
    }
    #endregion // Method


    // MonoBehaviourの継承関数

    public void OnCollisionEnter(Collision collisionInfo)
    {

        if (collisionInfo.collider == Ball.instance.collider)
        {
            GameManager.instance.OnGoalCheckFail();
        }
    }
}
