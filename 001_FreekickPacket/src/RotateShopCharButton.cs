/*
 * Turns horizontal drags on its UIButton into one shared yaw angle. A press starts tracking. While
 * pressed, any event other than release, tap or leaving the button adds the x movement since the
 * previous event. The angle is static, so the shop panels read it through curAngle to rotate the
 * athlete.
 */
using UnityEngine;

public class RotateShopCharButton : MonoBehaviour {
	public float _rotateSpeed = 1f;

	public static float _curAngle = 180f;
	public static float curAngle {
		get {
			return _curAngle;
		}
	}

	protected bool		_pressed = false;
	protected Vector3	_oldDevicePos;

	void Awake() {
		((AutoSpriteControlBase)this.GetComponent<UIButton>()).SetInputDelegate(new EZInputDelegate(this.OnInput));
	}
	
	// Update is called once per frame
	void Update () {
		if (Application.isPlaying == false)
			return;
	}
	
	public void OnInput( ref POINTER_INFO ptr ) {
		if (_pressed) {
			switch (ptr.evt) {
				case POINTER_INFO.INPUT_EVENT.RELEASE:
				case POINTER_INFO.INPUT_EVENT.TAP:
				case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
				case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
					_pressed = false;
					break;
				default:
					// The previous position minus the current one, so a drag 10 units to the left
					// at speed 1 adds 10 degrees.
					Vector3 moveDelta = _oldDevicePos - ptr.devicePos;
					_curAngle += moveDelta.x * _rotateSpeed;
					break;
			}
		} else {
			switch (ptr.evt) {
				case POINTER_INFO.INPUT_EVENT.PRESS:
					_pressed = true;
					break;
				default:
					break;
			}
		}
		// Stored on every event, including the press, so the first move is measured from the press
		// point.
		_oldDevicePos = ptr.devicePos;
	}
}
