/*
 * Turns the arrow and camera by dragging across a button. The OnInput delegate, registered in
 * Awake, starts a drag on press and ends it on release-type events. Any other event during a hold
 * rotates by the horizontal pointer movement since the last event, times _rotateSpeed, but only
 * while input is enabled. Update does nothing beyond its play check.
 */
using UnityEngine;

public class DragCameraButtonHelper : MonoBehaviour
{
	protected bool _pressed;
    protected Vector3 _oldDevicePos;
    protected float _rotateSpeed = 0.1f;

    void Awake()
    {
        UIButton btn = GetComponent<UIButton>();
        btn.SetInputDelegate( OnInput );
    }

    void Update()
    {
        if( !Application.isPlaying )
            return;
    }


    public void OnInput( ref POINTER_INFO ptr )
    {
        if( _pressed )
        {
            switch( ptr.evt )
            {
                case POINTER_INFO.INPUT_EVENT.RELEASE:
                case POINTER_INFO.INPUT_EVENT.TAP:
                case POINTER_INFO.INPUT_EVENT.MOVE_OFF:
                case POINTER_INFO.INPUT_EVENT.RELEASE_OFF:
                    _pressed = false;
                    break;
                default:
                    if(InputManager.instance.inputEnabled)
                    {
                        // Moving right by 50 gives a posDiff.x of -50, which becomes a rotation of
                        // +5 at the 0.1 speed.
                        Vector3 posDiff = _oldDevicePos - ptr.devicePos;
                        InputManager.instance.RotateArrowAndCamera(0,-posDiff.x * _rotateSpeed);
                    }
                    break;
            }
        }
        else
        {
            switch( ptr.evt )
            {
                case POINTER_INFO.INPUT_EVENT.PRESS:
                    _pressed = true;
                    break;
            }
        }

        // This is updated after every event, held or not, so the first drag delta is measured from
        // the press position.
        _oldDevicePos = ptr.devicePos;
    }
}
