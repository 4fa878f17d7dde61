/*
 * Sets whether the game camera follows the ball when this unit begins.
 */
using UnityEngine;

public class SeqUnitCameraFollowBall : SeqUnit
{
    public bool _follow;

    public override void BeginSeq()
    {
        GameCamera.instance.followToBall = _follow;
    }
}
