/*
 * Shows the shop category panel for the saved athlete gender and keeps the main athlete turned to
 * the angle dragged on the rotate button. Refresh runs at Start and can be called again. It
 * switches each category icon to the animation numbered by the gender value, shows only the gender
 * button matching that gender, and marks categories that have unlocked items. Update copies the
 * shared angle into the athlete's yaw every frame.
 */
using UnityEngine;

public class ShopCategoryPanelHelper : MonoBehaviour {
    public static ShopCategoryPanelHelper _instance = null;

	public PackedSprite[] _iconPSs = null;
	public GameObject[] _newGOs = null;

    public UIButton _femaleButton = null;
    public UIButton _maleButton = null;

	public void Refresh() {
		ShopItemInfo.Gender gender = SaveData.GetGender();

		// change animation of each PackedSprite according to Athlete's gender
		foreach (PackedSprite ps in _iconPSs) {
			if (ps == null) {
				continue;
			}
            ps.DoAnim((int)gender);
		}

        if (gender == ShopItemInfo.Gender.Woman) {
            _femaleButton.transform.localScale = Vector3.one;
            _maleButton.transform.localScale = Vector3.zero;
        } else {
            _femaleButton.transform.localScale = Vector3.zero;
            _maleButton.transform.localScale = Vector3.one;
        }

		for (int i = 0; i < _newGOs.Length; ++i) {
			if (_newGOs[i] == null) {
				continue;
			}
			// The array position is taken as the item type, so _newGOs must follow the ItemType
			// order. A null slot skips that type.
			ShopItemInfo.ItemType itemType = (ShopItemInfo.ItemType)i;
			int unlockItemCount = Constants.instance.GetUnlockItemCount(itemType);
			_newGOs[i].transform.localScale = (unlockItemCount > 0) ? Vector3.one : Vector3.zero;
		}
	}

	// Update is called once per frame
	void Update () {
		if (Application.isPlaying == false) {
			return;
		}
	
		Athlete athlete = AthleteManager.instance.mainAthlete;
		if (athlete == null) {
			Debug.LogError(string.Empty);
			return;
		}
		
		Vector3 euler = athlete.TM.eulerAngles;
		// Only yaw is replaced; pitch and roll keep the athlete's current values.
		euler.y = RotateShopCharButton.curAngle;
		athlete.TM.eulerAngles = euler;
	}
	
	// Use this for initialization
	void Awake() {
		_instance = this;
	}
	
	void Start() {
		Refresh();
	}
	
	void OnDestroy() {
        _instance = null;
	}
}
