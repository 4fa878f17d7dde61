using UnityEngine;

/// <summary>
/// One row of a ranking list: rank number, nickname, score, country flag and grade.
/// </summary>
public class RankingItemGroup : MonoBehaviour
{
	public SpriteTextHelper _numbersSTH;
	public SpriteTextHelper _nicknameSTH;
	public SpriteTextHelper _scoresSTH;
	public PackedSprite _flagSP;
	public PackedSprite _gradeSP;
}
