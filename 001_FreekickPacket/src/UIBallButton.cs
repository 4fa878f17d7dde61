/*
 * Turns touches on a ball button into a kick: a press starts a charge timer and places a
 * kick-point marker, a drag moves the marker, and a release either kicks with the aim offset and
 * current charge or cancels. UpdateKickPos passes its results to OnInput through _kickDeltaPos and
 * _lastDeltaPos. Update drives the gauge from GetKickPercentage while _kickStartTime is not -1.
 * After a kick, all input is ignored until HideBallButton(false) clears _kicked.
 */
using UnityEngine;

/// <summary>
/// Button control.
/// </summary>

[AddComponentMenu("EZ GUI/Controls/UIBallButton")]
public class UIBallButton : MonoBehaviour
{
	public KickControllerGroup _kickControllerGroup;
	
	public UIProgressBar _guageUI;
	
	protected Transform _TM;
	protected Transform _kickPointTM;
	
	/// <summary>
	/// -1 means no charge is running; Update, Kick and cancelled releases all test or reset this
	/// value.
	/// </summary>
	protected float _kickStartTime = -1.0f;
	protected bool  _kicked = false;
	protected UIButton _button;
	protected bool  _bShow = true;
	
	protected Vector3 _prevKickPos = new Vector3(-1000, 0, 0);
	protected Vector3 _kickDeltaPos = Vector3.zero;
	protected Vector3 _lastDeltaPos = Vector3.zero;

	void Start ()
    {
		_TM = transform;
		
		_kickPointTM = _kickControllerGroup._kickPointGO.transform;
		
		if(_kickPointTM != null)
		{
			_kickPointTM.localPosition = new Vector3(1000, 0, 0);
		}
		else
		{
			Debug.Log("There is no KickPoint Object!!!");
		}

		_guageUI.Value = 0;
		
		_button = GetComponent<UIButton>();
		_button.SetInputDelegate(OnInput);
    }
	
	protected void UpdateKickPos(ref POINTER_INFO ptr)
	{
		RaycastHit hitInfo;
		if( collider.Raycast(ptr.ray, out hitInfo, ptr.rayDepth ) == true)
		{
			Vector3 buttonCenterPos = _TM.position + _button.GetCenterPoint();
			Vector3 deltaPos = hitInfo.point - buttonCenterPos;
			
			// The offset is measured in units of 30% of the button size, so the aim area is an
			// ellipse of radius 1; for example, width 100 and a hit 15 right of center gives x
			// 0.5.
			deltaPos.x /= _button.width * 0.3f;
			deltaPos.y /= _button.height * 0.3f;
			
			_lastDeltaPos = deltaPos;
			
			if (deltaPos.x * deltaPos.x + deltaPos.y * deltaPos.y <= 1.0f)
			{
				_kickDeltaPos = deltaPos;
				_prevKickPos = hitInfo.point - _TM.position;
			}
			else
			{
				// Outside the ellipse the aim keeps its direction at length 1: a hit 45 right on a
				// 100-wide button gives x 1.5, clamped to 1, and the marker sits 30 right of
				// center.
				_kickDeltaPos = deltaPos.normalized;
				
				Vector3 clampedPoint = _kickDeltaPos;
				clampedPoint.x *= _button.width * 0.3f;
				clampedPoint.y *= _button.height * 0.3f;
				
				Vector3 clampedPointForKickPoint = clampedPoint + buttonCenterPos;
				
				_prevKickPos = clampedPointForKickPoint - _TM.position;
			}
			
			Vector3 kickPointPos = _prevKickPos;
			kickPointPos.z = -5;
			_kickPointTM.localPosition = kickPointPos;
			_kickPointTM.gameObject.SetActiveRecursively(true);
		}
		else
		{
			// A miss gives a squared length of 20000, so a release off the button fails the
			// release test below and cancels.
			_lastDeltaPos = new Vector3(-100, -100, -100);
		}
		
		Constants.instance.RefreshArrow(_kickDeltaPos);
	}
	
	public void OnInput(ref POINTER_INFO ptr)
	{
	    if(! Application.isPlaying) return;
	    if (_bShow == false) return;
        if (_kicked) return;

        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            _kickStartTime = Time.realtimeSinceStartup;
            
            _kickDeltaPos = Vector3.zero;
            UpdateKickPos(ref ptr);
            
            InputManager.instance.camRotEnabled = false;
        }
        else if (ptr.evt == POINTER_INFO.INPUT_EVENT.DRAG)
        {
            UpdateKickPos(ref ptr);
        }
        else if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE || ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
        {
            UpdateKickPos(ref ptr);
            // A kick needs an aim set by a hit since the press and a release within a squared
            // distance of 3, about 1.73 ellipse radii, from center.
            if (_kickDeltaPos != Vector3.zero && _lastDeltaPos.x * _lastDeltaPos.x + _lastDeltaPos.y * _lastDeltaPos.y <= 3.0f)
            {
                Kick( _kickDeltaPos );
            }
            else
            {
                _kickStartTime = -1.0f;
                _guageUI.Value = 0.0f;
            }
        }
        else if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            _kickStartTime = -1.0f;
            _guageUI.Value = 0.0f;
        }
	}
	
	public void HideBallButton(bool tf)
	{
	    _bShow = !tf;
		_kickControllerGroup.transform.localScale = (tf==true)?Vector3.zero:Vector3.one;
		if(tf==false) {_kicked = false;}
		
		Constants.instance.RefreshArrow(_kickDeltaPos);
	}

    public void Update()
    {
        if (!Application.isPlaying) return;
        if (_kickStartTime != -1.0f)
        {
            _guageUI.Value = GetKickPercentage();
        }
    }

    public void Kick(Vector2 deltaPos)
    {
        if (_kickStartTime == -1.0f) return;
		
        float percentage = GetKickPercentage();
        _kickStartTime = -1.0f;
		
        GameManager.instance.curGameMode.Kick(GameCamera.instance.TM.rotation.eulerAngles, deltaPos, percentage);
        _kicked = true;
        InputManager.instance.inputEnabled = false;
    }
	
    public float GetKickPercentage()
    {
        float elapsedTime = (Time.realtimeSinceStartup - _kickStartTime);
        float kickChargeTime = Constants.instance._kickChargeTime;
        // The charge bounces between 0 and 1: with a charge time of 1, 0.25 s gives 0.25, 1.25 s
        // gives cnt 1 and 0.75, and 2.25 s gives 0.25 again.
        int cnt = (int)(elapsedTime / kickChargeTime);
        float remain = elapsedTime - kickChargeTime * cnt;

        float factor;
        if (cnt % 2 == 0)
            factor = remain / kickChargeTime;
        else
            factor = 1.0f - (remain / kickChargeTime);

        return factor;
    }
}
