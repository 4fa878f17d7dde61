/*
 * Builds the goal score summary. Refresh shows one of three rating sprites by matching the
 * technique score to Constants' wonderful and incredible values. It counts the rows, sizes the
 * scroll list's viewable height to fit them, and then creates one row per nonzero part in a fixed
 * order. The basic-plus-technique row always comes first, followed by combo, cross, chance, coins,
 * no-bounce, life and time. GoalSuccessEffectScoreItemHelper fills each row.
 */
using UnityEngine;

public class GoalSuccessEffectGroup : MonoBehaviour {
#region properties
	public PackedSprite _goodSP;
	public PackedSprite _incredibleSP;
	public PackedSprite _wonderfulSP;
	public UIScrollList _scoreSL;
	public GameObject _scoreSLItemPrefab;
#endregion
#region methods
	public void Refresh(int basicScore, int comboBonus, int techniqueScore, int noBounceBonus, int crossBonus, int chanceBonus, int totalScore, int coin, int life, int time, int comboCount)
	{
		// The match is exact, so any score other than the two configured values shows the plain
		// rating.
		if (techniqueScore == Constants.instance._wonderfulTechniqueScore)
		{
			_goodSP.transform.localScale = Vector3.zero;
			_incredibleSP.transform.localScale = Vector3.zero;
			_wonderfulSP.transform.localScale = Vector3.one;
		}
		else if (techniqueScore == Constants.instance._incredibleTechniqueScore)
		{
			_goodSP.transform.localScale = Vector3.zero;
			_incredibleSP.transform.localScale = Vector3.one;
			_wonderfulSP.transform.localScale = Vector3.zero;
		}
		else
		{
			_goodSP.transform.localScale = Vector3.one;
			_incredibleSP.transform.localScale = Vector3.zero;
			_wonderfulSP.transform.localScale = Vector3.zero;
		}
		
		// Each nonzero bonus adds a row. For example, a nonzero combo and coin give 3 rows. These
		// checks must match the creation conditions below.
		int rowCount = 1;//(basic + techniqueScore)
		if (comboBonus != 0)
		{
			rowCount ++;
		}
		if (crossBonus != 0)
		{
			rowCount ++;
		}
		if (chanceBonus != 0)
		{
			rowCount ++;
		}
		if (coin != 0)
		{
			rowCount ++;
		}
		if (noBounceBonus != 0)
		{
			rowCount ++;
		}
		if (life != 0)
		{
			rowCount ++;
		}
		if (time != 0)
		{
			rowCount ++;
		}
		
		// Height is rows times item height plus the gaps between rows. For example, 3 rows of 40
		// with spacing 5 gives 130.
		float viewableArea = (
			rowCount * _scoreSLItemPrefab.GetComponent<UIListItem>().height
			+ (rowCount-1) * _scoreSL.itemSpacing);
		_scoreSL.viewableArea = new Vector2(_scoreSL.viewableArea.x, viewableArea);
		
		// any call to FillItems with numerous items is inefficiently, better create that 5 items with no such cycle
		_scoreSL.CreateItem(_scoreSLItemPrefab).gameObject.GetComponent<GoalSuccessEffectScoreItemHelper>().Refresh(
			GoalSuccessEffectScoreItemHelper.Kind.Technic, 
			basicScore + techniqueScore, 
			0
			);

		if (comboBonus != 0)
		{
			// Only the combo row passes a count, which the item uses for its "X n" label.
			_scoreSL.CreateItem(_scoreSLItemPrefab).gameObject.GetComponent<GoalSuccessEffectScoreItemHelper>().Refresh(
				GoalSuccessEffectScoreItemHelper.Kind.Combo, 
				comboBonus, 
				comboCount
				);
		}
		
		if (crossBonus != 0)
		{
			_scoreSL.CreateItem(_scoreSLItemPrefab).gameObject.GetComponent<GoalSuccessEffectScoreItemHelper>().Refresh(
				GoalSuccessEffectScoreItemHelper.Kind.Cross, 
				crossBonus, 
				0
				);
		}
		
		if (chanceBonus != 0)
		{
			_scoreSL.CreateItem(_scoreSLItemPrefab).gameObject.GetComponent<GoalSuccessEffectScoreItemHelper>().Refresh(
				GoalSuccessEffectScoreItemHelper.Kind.Extra, 
				chanceBonus, 
				0
				);
		}
		
		// 동전 획득은 점수에 들어가지 않는 별도의 항목
		if (coin != 0)
		{
			_scoreSL.CreateItem(_scoreSLItemPrefab).gameObject.GetComponent<GoalSuccessEffectScoreItemHelper>().Refresh(
				GoalSuccessEffectScoreItemHelper.Kind.Coins, 
				coin, 
				0
				);
		}
		
		if (noBounceBonus != 0)
		{
			_scoreSL.CreateItem(_scoreSLItemPrefab).gameObject.GetComponent<GoalSuccessEffectScoreItemHelper>().Refresh(
				GoalSuccessEffectScoreItemHelper.Kind.Nobounce, 
				noBounceBonus, 
				0
				);
		}
		
		// Arcade모드에서 Life획득은 점수에 들어가지 않는 별도의 항목
		if (life != 0)
		{
			_scoreSL.CreateItem(_scoreSLItemPrefab).gameObject.GetComponent<GoalSuccessEffectScoreItemHelper>().Refresh(
				GoalSuccessEffectScoreItemHelper.Kind.Life, 
				life, 
				0
				);
		}
		
		if (time != 0)
		{
			_scoreSL.CreateItem(_scoreSLItemPrefab).gameObject.GetComponent<GoalSuccessEffectScoreItemHelper>().Refresh(
				GoalSuccessEffectScoreItemHelper.Kind.Time, 
				time, 
				0
				);
		}
	}
#endregion
}
