/*
 * Holds the buttons and sold-out sprites for the cash-to-energy options and exposes itself through
 * the static _instance between Awake and OnDestroy. Refresh is called once from Start but has an
 * empty body, so nothing on screen changes.
 */
using UnityEngine;

public class CashToEnergyGroup : MonoBehaviour
{
    public static CashToEnergyGroup _instance;
    public UIButton _charge5Button;
    public UIButton _charge15Button;
    public UIButton _charge30Button;
    public UIButton _slotButton;
    public UIButton _boostButton;
    public UIButton _infinityButton;
    public PackedSprite _charge5SoldoutSprite;
    public PackedSprite _charge15SoldoutSprite;
    public PackedSprite _charge30SoldoutSprite;
    public PackedSprite _slotSoldoutSprite;
    public PackedSprite _boostSoldoutSprite;
    public PackedSprite _infinitySoldoutSprite;

    public void Refresh()
    {
    }


    void Awake()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        _instance = null;
    }

    // Use this for initialization
	void Start()
    {
        Refresh();
	}
}
