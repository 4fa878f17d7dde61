/*
 * Plays a named animation on each sprite in the group that has it, hides the sprites that lack it,
 * and reports whether any sprite played it.
 */
using UnityEngine;

public class PackedSpriteGroup : MonoBehaviour
{
	public PackedSprite[]	_packedSprites = null;
	
	public	bool	DoAnim(string animName)
	{
		bool	animBeged = false;
		
		foreach(PackedSprite ps in _packedSprites)
		{
			if(null == ps.GetAnim(animName))
			{
				ps.transform.localScale = Vector3.zero;
			}
			else
			{
				ps.transform.localScale = Vector3.one;
				
				ps.DoAnim(animName);
				
				animBeged = true;
			}
		}
		
		return animBeged;
	}
}
