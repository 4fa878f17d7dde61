/*
 * Scene-wide holder of tuning values, prefabs and game data, reached through the static instance
 * set in Awake. Awake builds the shop item table from prefabs in the ShopItemInfo resources
 * folder, fills the per-type ID lists, computes situation distances and deserializes the level
 * table. The other methods read those tables together with SaveData. All level math treats
 * _levelupInfos entry n as the cumulative exp at which level n starts, and IncreaseExp writes exp
 * and level back to SaveData.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;
using System;

public class Constants : MonoBehaviour
{
	// Singletone
	public static Constants instance;

	public float	_kickChargeTime;
	public float	_mainAthleteDistFromBall;
	
	public Rect		_scoreBonusRectUpper;
	public Rect		_scoreBonusRectLeft;
	public Rect		_scoreBonusRectRight;
	
	public int		_trainingStar1CoinBonus = 50;
	public int		_trainingStar2CoinBonus = 50;
	public int		_trainingStar3CoinBonus = 100;

	[System.NonSerialized]
	public LevelupInfoRoot _levelupInfoRoot;
	
	public AttackerShootInfo[] _attackerShoots;
	
	public TrainingLevelInfo[] _trainingLevelInfos;
	
	public GameObject	_mainAthletePrefab;
	public GameObject	_mainWAthletePrefab;
	
	public Vector3		_goalPostPosition;
	public GameObject[] _panelPrefabs;
	public Situation[]	_situations;

	public GameObject[] _chanceEffectPrefabs;
	public GameObject[] _chanceSucceedEffectPrefabs;
	public GameObject[] _chanceFailEffectPrefabs;
	
	public GameObject	_goalScoreEffectObj;

	public GameObject	_goalSuccessEffectPrefab;
	public GameObject[] _goalFailEffectObjs;

	public GameObject[] _passShootTimingFeedbackPrefabs;
	public GameObject	_panelDestroyEffectPrefab;
	public GameObject	_gkBlowEffect;

	public GameObject _logoSequencePrefab;
	public GameObject _startSequencePrefab;
	public GameObject _profileSequencePrefab;
	public GameObject _optionSequencePrefab;

	public GameObject[] _goalSucceedSequences;
	public GameObject[] _goalWonderfulSequences;
	public GameObject[] _goalIncredibleSequences;
	public GameObject[] _goalFailSequences;
	public GameObject[] _powerShootSequences;
	public GameObject	_slowAreaSequence;
	public GameObject	_matchMainSequence;
	public GameObject	_matchReadySequence;

	public GameObject	_defenderShootEffectPrefab;

	public GameObject	_levelupPrefab;
	
	public GameObject   _guiCamera;

	public int[] _defaultItems;
	public int[] _womanDefaultItems;
	
	public EnergyItemData[] _energyItemDatas;
	
	//ChanceDatas
	public GameMoneyChance _gameMoneyChance;
	public RevivalChance _revivalChance;
	public ExtraScoreChance _extraScoreChance2;
	public ExtraScoreChance _extraScoreChance3;
	public NonGravityChance _nonGravityChance;
	public PowerShootChance _powerShootChance;
	public KillingPassChance _killingPassChance;
	
	/// <summary>
	/// One ID list per item type, indexed by the type's int value; Awake creates the lists before
	/// filling them.
	/// </summary>
	public List<int>[]			_itemCategories = new List<int>[(int)ShopItemInfo.ItemType.TOTAL_COUNT];
	
	public int					_wonderfulTechniqueScore = 100;
	public int					_incredibleTechniqueScore = 200;
	public int					_crossBonusScore = 300;
	public int					_noBounceBonusScore = 100;
	public int					_comboScore = 100;
	public int					_comboCountMax = 5;
	
	public int					_selectSituationLevelFactor1 = 500;
	public int					_selectSituationLevelFactor2 = 1000;
	public int					_selectSituationLevelFactor3 = 2000;
	
	public int					_goalCoinBonus = 10;

	public int					_rankingIDMax;
	public string				_rankingIDPostfix;
	
	public GameObject[]			_shopSeqPrefabs;
	public GameObject[]			_womanShopSeqPrefabs;

	public GameObject			_slowAreaRoot;
	
	public Transform			_distanceFloorRoot;
	public SpriteTextHelper		_distanceFloorSTH;
	
	public Animation			_arrowAni;

	public float				_arrowFactorX = 0.5f;
	public float				_arrowFactorY = 15.0f;
	
	public float				_expFactor = 0.1f;
	public float				_gameMoneyFactor = 1.0f;

	protected float				_expMatchupFactor = 0.1f;
	protected float				_gameMoneyMatchupFactor = 1.0f;

	protected Dictionary<int, ShopItemInfo> _shopItems = new Dictionary<int, ShopItemInfo>();

	public	float				expMatchupFactor
	{
		set
		{
			_expMatchupFactor = value;
		}
	}
	
	public	float				gameMoneyMatchupFactor
	{
		set
		{
			_gameMoneyMatchupFactor = value;
		}
	}

	void Awake()
	{
		instance = this;
		
		// Read shop item
		for (int i = 0; i < _itemCategories.Length; i++)
		{
			_itemCategories[i] = new List<int>();
		}

		UnityEngine.Object[] objs = Resources.LoadAll("ShopItemInfo", typeof(GameObject));
		foreach (UnityEngine.Object obj in objs)
		{
			GameObject gameObj = (GameObject)obj;
			ShopItemInfo shopItemInfo = gameObj.GetComponent<ShopItemInfo>();
			// Each prefab's name must parse as an int, which becomes the item ID; int.Parse throws
			// on any other name.
			int id = int.Parse(gameObj.name);
			
			shopItemInfo.itemID = id;
			ShopItemInfo dummy;
			// A duplicate ID is logged and skipped, so the first prefab loaded with that ID stays
			// in the table and in the category lists.
			if (_shopItems.TryGetValue(id, out dummy))
			{
				Debug.LogError(string.Format("아이템 아이디 중복 id={0}", id));
				continue;
			}
			
			_shopItems.Add(id, shopItemInfo);
			_itemCategories[(int)shopItemInfo._itemType].Add(id);

			if (null != shopItemInfo._customShopSeqPrefab)
			{
				Debug.Log(id);
			}

			if (null != shopItemInfo._womanCustomShopSeqPrefab)
			{
				Debug.Log(id);
			}
		}
		
		foreach (KeyValuePair<int, ShopItemInfo> pair in _shopItems)
		{
			pair.Value.RecalcComboItem();
		}
		
		// Distance is the horizontal gap from ball to goal post, rounded by adding 0.5 before
		// truncating. For example, offsets of 3 and 4 on x and z give 5, and a gap of 20.6 gives
		// 21.
		for (int i = 0; i < _situations.Length; i++)
		{
			_situations[i]._index = i;
			Vector3 posDiff = _situations[i]._ballPos - Constants.instance._goalPostPosition;
			posDiff.y = 0.0f;
			_situations[i]._distance = (int)(posDiff.magnitude + 0.5f);
		}

		// Training situations get the same distance, but their _index stays -1.
		foreach (TrainingLevelInfo level in _trainingLevelInfos)
		{
			foreach (Situation sit in level._situation)
			{
				Vector3 posDiff = sit._ballPos - _goalPostPosition;
				posDiff.y = 0.0f;
				sit._distance = (int)(posDiff.magnitude + 0.5f);
			}
		}
		
		//LOAD LEVEL_INFO
		TextAsset levelupinfoAsset = Resources.Load("Platform/LevelupInfo", typeof(TextAsset)) as TextAsset;
		// The level table is stored as an asset that Zml.LoadZml turns into XML text;
		// XmlSerializer then maps that text onto LevelupInfoRoot.
		string xml = Zml.LoadZml(levelupinfoAsset.bytes);
		Debug.Log(xml);
			
		var sr = new StringReader(xml);
		var serializer = new XmlSerializer(typeof(LevelupInfoRoot));
		_levelupInfoRoot = (LevelupInfoRoot)serializer.Deserialize(sr);
		// END_LOAD

		if (Setting.instance.GetBoolValue("/setting/game/init_buy_all"))
		{
			// With this setting on, every loaded item is marked purchased and unlocked, and Start
			// then counts their energy slot effects.
			foreach (KeyValuePair<int, ShopItemInfo> pair in _shopItems)
			{
				SaveData.SetItemPurchased(pair.Key, true);
				SaveData.SetItemUnlocked(pair.Key);
			}
		}
	}

	void Start()
	{
		// Runs after Awake, so the shop table and any init_buy_all purchases are already in place.
		RecalcEnergySlot();
	}

	/// <summary>
	/// Finds the first threshold above the saved exp and steps back one. For example, thresholds 0,
	/// 100 and 300 with exp 150 give level 1. Exp below the first threshold gives 0, and exp at or
	/// above the last gives -1, which IncreaseExp treats as the top level.
	/// </summary>
	public int GetLevelOfCurExp()
	{
		int exp = SaveData.GetExp();

		for (int i = 0; i < _levelupInfoRoot._levelupInfos.Length; i++)
		{
			LevelupInfo info = _levelupInfoRoot._levelupInfos[i];
			if (exp < info._exp)
			{
				int index = Mathf.Max(i - 1, 0);
				return index;
			}
		}
		
		return -1;
	}

	/// <summary>
	/// Picks one cube and a random point inside it, offset by up to half its size on each world
	/// axis, so the cube's rotation plays no part. An empty array falls back to the goal post
	/// position.
	/// </summary>
	public Vector3 SelectShootDestPos(CubeArea[] cubes)
	{
		if (cubes.Length == 0)
		{
			return _goalPostPosition;
		}

		int index = CommonAction.RandomValue(0, cubes.Length - 1);
		CubeArea cube = cubes[index];
		
		Vector3 retVal = cube.transform.position;
		retVal.x += cube._size.x * UnityEngine.Random.Range(-0.5f, 0.5f);
		retVal.y += cube._size.y * UnityEngine.Random.Range(-0.5f, 0.5f);
		retVal.z += cube._size.z * UnityEngine.Random.Range(-0.5f, 0.5f);
		
		return retVal;
	}

	/// <summary>
	/// Fraction of the current level's bar that is filled. For example, level 1 starting at 100,
	/// level 2 at 300 and exp 150 give 50 / 200 = 0.25. At the top level there is no next entry, so
	/// the bar reads full.
	/// </summary>
	public float	CalcLevelUpRate()
	{
		int level = SaveData.GetLevel();
		int curExp = SaveData.GetExp();
		
		LevelupInfo curInfo = instance._levelupInfoRoot._levelupInfos[level];
		curExp -= curInfo._exp;
		
		if (level + 1 < instance._levelupInfoRoot._levelupInfos.Length)
		{
			LevelupInfo nextInfo = instance._levelupInfoRoot._levelupInfos[level + 1];
			return (float)curExp / (float)(nextInfo._exp - curInfo._exp);
		}
		
		return 1.0f;
	}
	
	public int	CalcLevelExp()
	{
		int level = SaveData.GetLevel();
		int curExp = SaveData.GetExp();
		
		LevelupInfo curInfo = instance._levelupInfoRoot._levelupInfos[level];
		curExp -= curInfo._exp;

		return curExp;
	}

	/// <summary>
	/// Exp still needed for the next level, or 0 at the top level.
	/// </summary>
	public int	CalcLevelUpNeedExp()
	{
		int level = SaveData.GetLevel();
		int curExp = SaveData.GetExp();
		
		if (level + 1 < instance._levelupInfoRoot._levelupInfos.Length)
		{
			LevelupInfo nextInfo = instance._levelupInfoRoot._levelupInfos[level + 1];
			
			return nextInfo._exp - curExp;
		}
		
		return 0;
	}
	
	/// <summary>
	/// Upper-cases the ID. If it is longer than _rankingIDMax, it keeps that many characters and
	/// appends _rankingIDPostfix, so with a max of 5, abcdefgh becomes ABCDE plus the postfix.
	/// </summary>
	public string AdjustRankingID(string id)
	{
		if (id.Length > _rankingIDMax)
		{
			string disp = id.Substring(0, _rankingIDMax).ToUpper();
			disp += _rankingIDPostfix;
			
			return disp;
		}
		else
		{
			return id.ToUpper();
		}
	}

	/// <summary>
	/// The first pass gathers every item type hidden by any listed item. The second pass skips -1
	/// slots and drops each item whose type is in that list, whichever item hid it. If any
	/// non-negative ID is missing from the table, the whole result is replaced by the parts of
	/// _defaultItems.
	/// </summary>
	public MultipartsElement[] GetMultipartsElements(int[] itemIDs)
	{
		bool invalid = false;
		List<MultipartsElement> retVal = new List<MultipartsElement>();

		List<ShopItemInfo.ItemType> invalidItems = new List<ShopItemInfo.ItemType>();
		foreach (int itemID in itemIDs)
		{
			ShopItemInfo shopItemInfo = instance.GetShopItem(itemID);
			if (null == shopItemInfo)
			{
				Debug.LogError("Invalid ItemID=" + itemID);
				continue;
			}

			foreach (ShopItemInfo.ItemType hideItemType in shopItemInfo._hideItemTypes)
			{
				invalidItems.Add(hideItemType);
			}
		}

		foreach (int itemID in itemIDs)
		{
			if (itemID > -1)
			{
				ShopItemInfo shopItemInfo;
				if (!instance._shopItems.TryGetValue(itemID, out shopItemInfo))
				{
					invalid = true;
					break;
				}

				if (!invalidItems.Exists(delegate(ShopItemInfo.ItemType value) {
					return value == shopItemInfo._itemType;
				}))
				{
					MultipartsElement elem = shopItemInfo.ToMultipartsElement();
					retVal.Add(elem);
				}
			}
		}
		
		if (invalid)
		{
			retVal.Clear();
			foreach (int itemID in _defaultItems)
			{
				if (itemID > -1)
				{
					MultipartsElement elem = instance._shopItems[itemID].ToMultipartsElement();
					retVal.Add(elem);
				}
			}
		}
		
		return retVal.ToArray();
	}
	
	public ShopItemInfo GetShopItem(int index)
	{
		ShopItemInfo retVal;
		if (!_shopItems.TryGetValue(index, out retVal))
		{
			return null;
		}
		
		return retVal;
	}

	/// <summary>
	/// Adds exp, capped so that one call raises the level by at most one. It saves the new exp and
	/// level and reports bar fractions: expRate1 before the gain and expRate2 after it. expDelta is
	/// rewritten to the amount actually added.
	/// </summary>
	public void IncreaseExp(ref int expDelta, out float expRate1, out float expRate2, out bool bLevelUp)
	{
		int curExp = SaveData.GetExp();
		int curLevel = SaveData.GetLevel();

		int maxLevel = instance._levelupInfoRoot._levelupInfos.Length - 1;
		
		// 현재 Max레벨일때는 무시
		if (curLevel == maxLevel)
		{
			expDelta = 0;
			
			expRate1 = 1.0f;
			expRate2 = 1.0f;
			bLevelUp = false;
			return;
		}
		
		// 최고레벨 전일떄 (만렙-1) 은 현재 획득한 만렙 경험치로 셋팅 (만렙을 넘어서지 않도록 조정)
		if (curLevel == maxLevel - 1)
		{
			// The cap lands exactly on the top threshold. GetLevelOfCurExp then returns -1, and
			// the else branch below sets the top level.
			int idx = maxLevel;
			int maxDelta = instance._levelupInfoRoot._levelupInfos[idx]._exp - curExp;
			
			expDelta = Mathf.Min(maxDelta, expDelta);
		}
		else
		{
			// 현재 레벨 경험치 -2 레벨의 경험치
			int idx = ((maxLevel - 2) < curLevel) ? maxLevel : curLevel + 2;
			// Keeps exp one below the threshold two levels up. For example, with thresholds 0,
			// 100, 300 and 600, level 0, exp 50 and a gain of 500, the cap is 300 - 1 - 50 = 249,
			// so exp becomes 299 and the level reaches only 1.
			int maxDelta = instance._levelupInfoRoot._levelupInfos[idx]._exp - 1 - curExp;
			
			expDelta = Mathf.Min(maxDelta, expDelta);
		}
		
		int nextExp = curExp + expDelta;
		
		// Exp must be saved first because GetLevelOfCurExp reads it from SaveData.
		SaveData.SetExp(nextExp);
		
		int nextLevel = GetLevelOfCurExp();
		
		expRate1 = 0.0f;
		expRate2 = 0.0f;
		LevelupInfo curInfo = _levelupInfoRoot._levelupInfos[curLevel];
		bLevelUp = false;
		
		// Without a level change, both rates use the same bar. For example, going from 150 to 250
		// between 100 and 300 gives 0.25, then 0.75.
		if (nextLevel != -1)
		{
			LevelupInfo prevInfo = instance._levelupInfoRoot._levelupInfos[nextLevel];
			LevelupInfo nextInfo = instance._levelupInfoRoot._levelupInfos[nextLevel + 1];
			
			expRate1 = (float)(curExp - prevInfo._exp) / (float)(nextInfo._exp - prevInfo._exp);
			expRate2 = (float)(nextExp - prevInfo._exp) / (float)(nextInfo._exp - prevInfo._exp);
			
			// On a level-up, expRate1 is measured on the old level's bar and expRate2 on the new
			// one.
			if (nextLevel > curLevel)
			{
				expRate1 = (float)(curExp - curInfo._exp) / (float)(prevInfo._exp - curInfo._exp);
				expRate2 = (float)(nextExp - prevInfo._exp) / (float)(nextInfo._exp - prevInfo._exp);

				GameManager.eventHandler.SetLevelUpParam(nextLevel, prevInfo, curInfo);
				AthleteManager.instance.mainAthlete.RefreshStatAsMainAthlete();
				bLevelUp = true;
			}
			
			SaveData.SetLevel(nextLevel);
		}
		else
		{
			nextLevel = _levelupInfoRoot._levelupInfos.Length - 1;
			LevelupInfo nextInfo = _levelupInfoRoot._levelupInfos[nextLevel];
			// The top level shows a full bar, as above.
			expRate2 = 1.0f;
			
			if (nextLevel > curLevel)
			{
				expRate1 = (float)(curExp - curInfo._exp) / (float)(nextInfo._exp - curInfo._exp);
				GameManager.eventHandler.SetLevelUpParam(nextLevel, nextInfo, curInfo);
				AthleteManager.instance.mainAthlete.RefreshStatAsMainAthlete();
				bLevelUp = true;
			}
			
			SaveData.SetLevel(nextLevel);
		}
		
		// Runs after SetLevel, so the LEVELUP event reports the new level; a level-up also refills
		// current energy.
		if (bLevelUp)
		{
			SaveData.FillEnergyCurr();
			
			CologBinding.OnLevelup();
		}
	}

	/// <summary>
	/// Places the distance marker under the ball on x and z, keeping its own height, and turns it
	/// to the camera's yaw. The label shows the selected situation's distance when one exists.
	/// </summary>
	public void RefreshDistanceFloor()
	{
		_distanceFloorRoot.localScale = Vector3.one;
		
		Vector3 pos = _distanceFloorRoot.position;
		pos.x = Ball.instance.TM.position.x;
		pos.z = Ball.instance.TM.position.z;
		_distanceFloorRoot.position = pos;
		
		Vector3 angle = _distanceFloorRoot.eulerAngles;
		angle.y = GameCamera.instance.TM.rotation.eulerAngles.y;
		_distanceFloorRoot.eulerAngles = angle;
		
		if (null != GameManager.instance.selectedSituation)
		{
			_distanceFloorSTH.Refresh(new object[] { GameManager.instance.selectedSituation._distance });
		}
	}

	/// <summary>
	/// Scrubs the arrow clip by hand: speed 0 freezes it, and Sample applies the pose at once. With
	/// factor 0.5, x = 0 gives time 100 / 30 ≈ 3.33 and x = 1 gives 50 / 30 ≈ 1.67. Pitch is (y -
	/// 1) times _arrowFactorY, so y = 2 tilts the arrow 15 degrees with the default factor.
	/// </summary>
	public void RefreshArrow(Vector3 kickDeltaPos)
	{
		_arrowAni["Take 001"].enabled = true;
		_arrowAni["Take 001"].weight = 1.0f;
		_arrowAni["Take 001"].time = (kickDeltaPos.x * _arrowFactorX * -100.0f + 100.0f) / 30.0f;
		_arrowAni["Take 001"].speed = 0.0f;
		
		Vector3 kickDeltaAngles = GameManager.instance._arrowUI.transform.eulerAngles;
		kickDeltaAngles.x = (kickDeltaPos.y - 1.0f) * _arrowFactorY;
		GameManager.instance._arrowUI.transform.eulerAngles = kickDeltaAngles;
		
		_arrowAni.Sample();
	}

	/// <summary>
	/// Sum times factor, truncated: 10 + 5 with a factor of 1.5 gives 22.
	/// </summary>
	public int	CalcGameMoney(int gameMoneyBonusDefault, int gameMoneyBonusChance)
	{
		return (int)((gameMoneyBonusDefault + gameMoneyBonusChance) * _gameMoneyFactor);
	}

	/// <summary>
	/// Score times _expFactor, truncated: a score of 250 with 0.1 gives 25.
	/// </summary>
	public int CalcExp(int score)
	{
		int exp = (int)(score * _expFactor);
		Debug.Log(string.Format("CalcExp {0} * {1} = {2}", score, _expFactor, exp));
		return exp;
	}

	public int	CalcMatchupGameMoney(int gameMoneyBonusDefault, int gameMoneyBonusChance)
	{
		return (int)((gameMoneyBonusDefault + gameMoneyBonusChance) * _gameMoneyMatchupFactor);
	}

	public int CalcMatchupExp(int score)
	{
		int exp = (int)(score * _expMatchupFactor);
		Debug.Log(string.Format("CalcMatchupExp {0} * {1} = {2}", score, _expMatchupFactor, exp));
		return exp;
	}

	/// <summary>
	/// Counts items the player can reach but has not yet unlocked: level at or above _minLevel and
	/// matching gender. Items with _minLevel below 2 are never counted.
	/// </summary>
	public int GetUnlockItemCount()
	{
		int level = SaveData.GetLevel();
		ShopItemInfo.Gender myGender = SaveData.GetGender();
		
		int retVal = 0;
		
		foreach (KeyValuePair<int, ShopItemInfo> pair in _shopItems)
		{
			if (pair.Value._minLevel < 2)
			{
				continue;
			}

			ShopItemInfo.Gender gender = instance.GetShopItem(pair.Key)._gender;
			
			if (level >= pair.Value._minLevel && gender == myGender && !SaveData.IsItemUnlocked(pair.Key))
			{
				retVal++;
			}
		}
		
		return retVal;
	}

	public int GetUnlockItemCount(ShopItemInfo.ItemType itemType)
	{
		int level = SaveData.GetLevel();
		ShopItemInfo.Gender myGender = SaveData.GetGender();
		
		int retVal = 0;
		
		foreach (int id in _itemCategories[(int)itemType])
		{
			ShopItemInfo pair = _shopItems[id];

			ShopItemInfo.Gender gender = instance.GetShopItem(id)._gender;

			if (pair._minLevel < 2)
			{
				continue;
			}

			if (level >= pair._minLevel && gender == myGender && !SaveData.IsItemUnlocked(id))
			{
				retVal++;
			}
		}

		return retVal;
	}
	
	/// <summary>
	/// Unlocks every item of the type that the count above would include, whether or not it is
	/// already unlocked.
	/// </summary>
	public void UnlockItem(ShopItemInfo.ItemType itemType)
	{
		int level = SaveData.GetLevel();
		ShopItemInfo.Gender myGender = SaveData.GetGender();

		foreach (int id in _itemCategories[(int)itemType])
		{
			ShopItemInfo pair = _shopItems[id];

			ShopItemInfo.Gender gender = instance.GetShopItem(id)._gender;

			if (pair._minLevel < 2)
			{
				continue;
			}

			if (level >= pair._minLevel && gender == myGender)
			{
				SaveData.SetItemUnlocked(id);
			}
		}
	}

	/// <summary>
	/// Energy slots are the saved default plus the ENERGY_SLOT values of all purchased items, each
	/// truncated to int; for example, effects of 1 and 2 add 3.
	/// </summary>
	public void RecalcEnergySlot()
	{
		int slot = 0;

		foreach (KeyValuePair<int, ShopItemInfo> pair in _shopItems)
		{
			if (SaveData.IsItemPurchased(pair.Key))
			{
				foreach (ItemEffect effect in pair.Value._effect)
				{
					if (effect._effectType == ItemEffect.EffectType.ENERGY_SLOT)
					{
						slot += (int)effect._value;
					}
				}
			}
		}

		SaveData.SetEnergySlot(SaveData.energySlotDefault + slot);
	}

	[Serializable]
	public class EnergyItemData
	{
		public enum MoneyType
		{
			Coin = 0,
			Coco = 1
		}
		
		public string		name;
		public int			price;
		public MoneyType	moneyType;
		public int			energyDrink;
		public bool			energyBoost;
	}

	/// <summary>
	/// XmlSerializer fills this root in Awake. The lookups above expect one entry per level, in
	/// ascending exp order.
	/// </summary>
	[Serializable]
	public class LevelupInfoRoot
	{
		public LevelupInfo[] _levelupInfos;
	}
}
