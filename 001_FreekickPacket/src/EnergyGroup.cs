/*
 * Keeps the energy and progress display in step with saved data. Start draws it once, and Update
 * redraws it at most every half second of level time while the object is active. Refresh reads
 * energy, energy drink, slot, money, coco, level and experience from SaveData and passes them to
 * the text helpers and the progress bar. Experience is shown relative to the current level's entry
 * in the level-up table.
 */
using UnityEngine;

public class EnergyGroup : MonoBehaviour {
#region properties
	public SpriteTextHelper _timeSTH;
	public SpriteTextHelper _gameMoneySTH;
	public SpriteTextHelper _cocoSTH;
	public SpriteTextHelper _levelSTH;
	public SpriteTextHelper _expSTH;
	public UIProgressBar _expPB;
	public SpriteTextHelper _energyDrinkSTH;

	protected float _lastUpdateTime;
#endregion
#region MonoBehaviour functions
	void Update() {
		if (!gameObject.active)
			return;
		
		// _lastUpdateTime starts at 0, so the first throttled redraw comes once 0.5 seconds of
		// level time have passed. After that it comes every 0.5 seconds or so.
		if (_lastUpdateTime + 0.5f > Time.timeSinceLevelLoad)
			return;
		
		_lastUpdateTime = Time.timeSinceLevelLoad;
		
		Refresh();
	}
	
	void Start() {
		Refresh();
	}
#endregion
#region general
	void Refresh() {
		int currEnergy = SaveData.GetEnergyCurr();
		int showEnergy = SaveData.GetEnergyCurr() + SaveData.GetEnergyDrink();
		// Both branches show the same sum and slot and differ only in which argument slot gets the
		// number and which gets the empty string.
		if (SaveData.GetEnergyDrink() > 0)
			_energyDrinkSTH.Refresh(string.Empty, showEnergy, SaveData.GetEnergySlot());
		else
			_energyDrinkSTH.Refresh(showEnergy, string.Empty, SaveData.GetEnergySlot());

		// Time left until the next energy unit is the interval minus the time already elapsed. For
		// example, a 300-second interval with 1:20 elapsed gives 3:40.
		System.TimeSpan spendTimeForEnergy = new System.TimeSpan(0, 0, SaveData.energyTimeInterval) - SaveData.GetOverEnergyTime();
		_timeSTH.Refresh(spendTimeForEnergy.Minutes, spendTimeForEnergy.Seconds);
		_gameMoneySTH.Refresh(SaveData.GetGameMoney());
		_cocoSTH.Refresh(SaveData.GetCoco());
		_levelSTH.Refresh(SaveData.GetLevel());

		int level = SaveData.GetLevel();
		int exp = SaveData.GetExp();
		int thresholdForNextLevel = 0;

		LevelupInfo currLevelupInfo = Constants.instance._levelupInfoRoot._levelupInfos[level];
		// Experience becomes progress within the level. For example, level 3 with table exp 100,
		// next 250 and saved exp 160 gives 60 of 150, a ratio of 0.4. The level must be a valid
		// index into the table.
		exp -= currLevelupInfo._exp;

		int maxLevel = Constants.instance._levelupInfoRoot._levelupInfos.Length - 1;

		float expRatio = 0.0f;
		// At the top of the table the ratio stays 0 and the threshold 0, which also avoids
		// dividing by zero.
		if (level < maxLevel) {
			LevelupInfo nextLevelupInfo = Constants.instance._levelupInfoRoot._levelupInfos[level + 1];
			thresholdForNextLevel = nextLevelupInfo._exp - currLevelupInfo._exp;
			expRatio = (float)exp / (float)thresholdForNextLevel;
		}

		_expSTH.Refresh(exp, thresholdForNextLevel);
		_expPB.Value = expRatio;
	}
#endregion
}
