/*
 * Turns the aiming arrow and camera while a button is held. OnInput is registered on the UIButton
 * in Awake and sets _pressed on press, clearing it on release-type events. Update then rotates
 * left or right by 20 units per second for as long as input is enabled. When input is disabled,
 * the button is scaled to zero and any hold is dropped.
 */
using UnityEngine;

[AddComponentMenu("EZ GUI/Controls/CameraRotateButton")]
public class CameraRotateButton : MonoBehaviour {
    public enum CameraRotateDir
    {
        Left,
        Right
    }
    public CameraRotateDir _cameraRotateDir;

	protected bool _pressed;
    protected UIButton _button;

    void Awake()
    {
        _button = GetComponent<UIButton>();
        _button.SetInputDelegate(OnInput);
    }

    public void OnInput( ref POINTER_INFO ptr )
    {
        // While the button is held, a release, tap, move-off or release-off ends the hold; other
        // events change nothing.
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
    }

    void Update()
    {
        if( !Application.isPlaying )
            return;


        if( InputManager.instance.inputEnabled == true )
        {
            transform.localScale = Vector3.one;

            if( _pressed )
            {
                // The rotation is frame-rate independent: at 60 fps, deltaTime is about 0.0167,
                // giving a step of about 0.33 per frame.
                float spd = Time.deltaTime * 20.0f;
                switch( _cameraRotateDir )
                {
                    case CameraRotateDir.Left:
                        InputManager.instance.RotateArrowAndCamera(0,-spd);
                        break;
                    case CameraRotateDir.Right:
                        InputManager.instance.RotateArrowAndCamera(0,spd);
                        break;
                }

                // The distance floor is refreshed after each rotation step.
                Constants.instance.RefreshDistanceFloor();
            }
        }
        else
        {
            _pressed = false;
            transform.localScale = Vector3.zero;
        }
    }
}
