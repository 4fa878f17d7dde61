/*
 * Fills one score row. The Kind picks the icon animation by its enum name and the label by its
 * value. Combo counts of 2 or more are appended, and Life and Time switch the score text format.
 */
using UnityEngine;

public class GoalSuccessEffectScoreItemHelper : MonoBehaviour {
#region types
	/// <summary>
	/// The values are offsets from ScoreItemKind_Combo in StringTable and the names are animation
	/// names, so reordering or renaming entries changes both.
	/// </summary>
	public enum Kind {
		Combo		= 0,
		Cross		= 1,
		Extra		= 2,
		Coins		= 3,
		Nobounce	= 4,
		Technic		= 5,
		Time		= 6,
		Life		= 7,
	}
#endregion
#region properties
	public PackedSprite _iconPS;

	public SpriteTextHelper _kindSTH;
	public SpriteTextHelper _scoreSTH;
#endregion
#region methods
	public void Refresh(Kind kind, int score, int combo) {
		string animName = kind.ToString();
		
		_iconPS.DoAnim(animName);
		
		// Below 2 the plain label is shown. A combo of 3 gives "label X3".
		if (combo < 2)
		{
			_kindSTH.Refresh(StringTable._instance.GetItem((StringTable.StringId)((int)StringTable.StringId.ScoreItemKind_Combo + ((int)kind))));
		}
		else
		{
			_kindSTH.Refresh(string.Format("{0} X{1}", StringTable._instance.GetItem((StringTable.StringId)((int)StringTable.StringId.ScoreItemKind_Combo + ((int)kind))), combo));
		}
		
		// Other kinds leave _scoreSTH.stringId as it was.
		switch (kind) {
		case Kind.Life:
			_scoreSTH.stringId = StringTable.StringId.GoalSuccessEffectScoreItem_Life;
			break;
		case Kind.Time:
			_scoreSTH.stringId = StringTable.StringId.GoalSuccessEffectScoreItem_Time;
			break;
		}
		
		_scoreSTH.Refresh(score);
	}
#endregion
}
