/*
 * Sequence step that cross-fades the bundle target's Animation to one clip over _fadeLength
 * seconds, then sets that clip's speed and whether it loops or plays once.
 */
using UnityEngine;

/// <summary>
/// 播放动画的单元
/// </summary>
public class SeqUnitAnim : SeqUnit
{
	public string _animName;
	public bool _animLoop;
	public float _animSpeed = 1.0f;
	public float _fadeLength = 0.2f;

	public override void BeginSeq()
	{
		Animation anim = _seqBundle.target.animation;
		if (anim != null)
		{
			anim.CrossFade(_animName, _fadeLength);
			AnimationState state = anim[_animName];
			state.speed = _animSpeed;
			if (_animLoop)
			{
				state.wrapMode = WrapMode.Loop;
			}
			else
			{
				state.wrapMode = WrapMode.Once;
			}
		}
	}
}
