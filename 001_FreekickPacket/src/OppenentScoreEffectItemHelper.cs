/*
 * Shows one bonus icon by playing the PackedSprite animation whose name equals the Kind name, such
 * as "Cross".
 */
using UnityEngine;

public class OppenentScoreEffectItemHelper : MonoBehaviour 
{
	public enum Kind
	{
		Combo,
		Cross,
		Extra,
		Nobounce,
		Technic,
	};
	
	public PackedSprite _iconPS = null;
	
    public void Refresh(Kind kind)
    {
		_iconPS.DoAnim(kind.ToString());
	}
}
