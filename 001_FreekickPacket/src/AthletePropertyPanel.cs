/*
 * Shows four athlete attributes (curve, power, speed, trapping) as two progress bars and a sprite
 * text each. The static setters write shared static fields, so values can be set while no panel
 * exists. Refresh redraws the live panel, and Awake draws once on creation, so earlier values
 * appear when a panel loads.
 */
using UnityEngine;

public class AthletePropertyPanel : MonoBehaviour
{
    /// <summary>
    /// Holds the most recently awakened panel; Refresh does nothing while it is null.
    /// </summary>
    public static AthletePropertyPanel _instance;
    
    protected static float _curve;
    protected static float _power;
    protected static float _speed;
    protected static float _trapping;
    
    protected static float _curveOrig;
    protected static float _powerOrig;
    protected static float _speedOrig;
    protected static float _trappingOrig;
    
    protected static float _curvePlus;
    protected static float _powerPlus;
    protected static float _speedPlus;
    protected static float _trappingPlus;
    
    public UIProgressBar _curvePB;
    public UIProgressBar _curvePlusPB;
    public SpriteTextHelper _curveSTH;

    public UIProgressBar _powerPB;
    public UIProgressBar _powerPlusPB;
    public SpriteTextHelper _powerSTH;

    public UIProgressBar _speedPB;
    public UIProgressBar _speedPlusPB;
    public SpriteTextHelper _speedSTH;

    public UIProgressBar _trappingPB;
    public UIProgressBar _trappingPlusPB;
    public SpriteTextHelper _trappingSTH;

    /// <summary>
    /// Text values are shown unscaled, unlike the bar values.
    /// </summary>
    public static void SetTextValue(float curve, float power, float speed, float trapping)
    {
        _curve = curve;
        _power = power;
        _speed = speed;
        _trapping = trapping;
    }

    public static void SetPBOrigValue(float curve, float power, float speed, float trapping)
    {
        _curveOrig = curve;
        _powerOrig = power;
        _speedOrig = speed;
        _trappingOrig = trapping;
    }
    
    /// <summary>
    /// These drive the *PlusPB bars, separate from the Orig bars.
    /// </summary>
    public static void SetPBPlusValue(float curve, float power, float speed, float trapping)
    {
        _curvePlus = curve;
        _powerPlus = power;
        _speedPlus = speed;
        _trappingPlus = trapping;
    }

    public static void Refresh()
    {
        if (null != _instance)
        {
            _instance._Refresh();
        }
    }
    
	void Awake()
	{
        _instance = this;
        _Refresh();
	}
    
    void OnDestroy()
    {
        // Clears only if this panel is still current, so destroying an older panel keeps a newer
        // one registered.
        if (_instance == this)
        {
            _instance = null;
        }
    }

    void _Refresh()
    {
        // Bars take a tenth of a percent scale: an Orig of 75 gives a Value of 0.75.
        _curvePB.Value = _curveOrig * 0.01f;
        _curvePlusPB.Value = _curvePlus * 0.01f;
        _curveSTH.Refresh(_curve);
        
        _powerPB.Value = _powerOrig * 0.01f;
        _powerPlusPB.Value = _powerPlus * 0.01f;
        _powerSTH.Refresh(_power);

        _speedPB.Value = _speedOrig * 0.01f;
        _speedPlusPB.Value = _speedPlus * 0.01f;
        _speedSTH.Refresh(_speed);

        // Trapping follows the same pattern as the other three attributes.
        _trappingPB.Value = _trappingOrig * 0.01f;
        _trappingPlusPB.Value = _trappingPlus * 0.01f;
        _trappingSTH.Refresh(_trapping);
    }
}
