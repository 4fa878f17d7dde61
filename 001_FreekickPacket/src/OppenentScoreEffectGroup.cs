/*
 * Shows an opponent's result: total score, distance, a screenshot on a mesh, and a scroll list
 * holding one icon for each nonzero bonus.
 */
using UnityEngine;

public class OppenentScoreEffectGroup : MonoBehaviour 
{
	public UIScrollList		_scoreSL = null;
	public SpriteTextHelper	_scoreSTH = null;
	public SpriteTextHelper	_distacneSTH = null;
	public GameObject		_scoreSLItemPrefab = null;
	public MeshRenderer	 _renderTextrueMR = null;
	

    public void Refresh(int basicScore, int comboBonus, int techniqueScore, int noBounceBonus, int crossBonus, int chanceBonus, int totalScore, int distance, Texture screenshot)
    {
		_scoreSTH.Refresh(totalScore);
		_distacneSTH.Refresh(distance);
		
		
		// Only combo, cross, chance and no-bounce bonuses get icons; basic and technique scores
		// are not used here.
		int	itemCount = 0;
		if(0 != comboBonus)
			itemCount++;
		if(0 != crossBonus)
			itemCount++;
		if(0 != chanceBonus)
			itemCount++;
		if(0 != noBounceBonus)
			itemCount++;
		
		// The viewable width fits the items exactly, e.g. three items of width 40 with spacing 5
		// give 3*40 + 2*5 = 130; the height is kept.
		float	viewableAreaWidth = itemCount * _scoreSLItemPrefab.GetComponent<UIListItem>().width + (itemCount - 1) * _scoreSL.itemSpacing;
		_scoreSL.viewableArea = new Vector2(viewableAreaWidth, _scoreSL.viewableArea.y);
		
		// Icons are added in the order combo, cross, chance, no-bounce.
		if(0 != comboBonus)
		{
			OppenentScoreEffectItemHelper	helper = _scoreSL.CreateItem(_scoreSLItemPrefab).gameObject.GetComponent<OppenentScoreEffectItemHelper>();
			
			helper.Refresh(OppenentScoreEffectItemHelper.Kind.Combo);
		}
		if(0 != crossBonus)
		{
			OppenentScoreEffectItemHelper	helper = _scoreSL.CreateItem(_scoreSLItemPrefab).gameObject.GetComponent<OppenentScoreEffectItemHelper>();
			
			helper.Refresh(OppenentScoreEffectItemHelper.Kind.Cross);
		}
		if(0 != chanceBonus)
		{
			OppenentScoreEffectItemHelper	helper = _scoreSL.CreateItem(_scoreSLItemPrefab).gameObject.GetComponent<OppenentScoreEffectItemHelper>();
			
			// A chance bonus shows the Extra icon.
			helper.Refresh(OppenentScoreEffectItemHelper.Kind.Extra);
		}
		if(0 != noBounceBonus)
		{
			OppenentScoreEffectItemHelper	helper = _scoreSL.CreateItem(_scoreSLItemPrefab).gameObject.GetComponent<OppenentScoreEffectItemHelper>();
			
			helper.Refresh(OppenentScoreEffectItemHelper.Kind.Nobounce);
		}
		
		
		_renderTextrueMR.material.mainTexture = screenshot;
    }
}
