/*
 * Holds inspector-set text helpers for a level value and its effect.
 */
using UnityEngine;

public class LevelupGroup : MonoBehaviour 
{
	public SpriteTextHelper	_levelSTH = null;
	public SpriteTextHelper	_effectSTH = null;
}
