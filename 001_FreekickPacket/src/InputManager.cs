/*
 * Holds the single input controller, reached through the static instance set in Awake. It keeps
 * the aim direction that other code reads through aimDir, turns the UI arrow and the main camera
 * together so the camera stays behind the arrow, and sends Escape or Menu presses to the GUI
 * back-button handler. Start needs GameManager's arrow object and TimeScaleManager to exist
 * already.
 */
using UnityEngine;

public class InputManager : MonoBehaviour {
	public static InputManager instance;
	
	protected Vector3 _lastMousePos;
	protected Vector3 _baseArrowRot;
	
	protected bool _inputEnabled = false;
	protected Vector3 _aimDir = new Vector3(0f, 0f, 1f);
	protected Vector3 _baseAccelDir = new Vector3(-1f, 0f, -1.5f);
	protected Vector3 _accelDir = new Vector3(-1f, 0f, 0f);
	
	protected bool _camRotEnabled = true;
	
	public Vector3 aimDir {
		get {
			return _aimDir;
		}
	}
	
	public bool camRotEnabled {
		get {
			return _camRotEnabled;
		}
		set {
			_camRotEnabled = value;
		}
	}
	
	public bool inputEnabled {
		get {
			return _inputEnabled;
		}
		// Setting inputEnabled either way also turns camera rotation back on.
		set {
			_camRotEnabled = true;
			_inputEnabled = value;
		}
	}
	
	// Use this for initialization
	void Awake() {
		instance = this;
		
		// Normalized once so the field keeps its direction at unit length.
		_baseAccelDir.Normalize();
	}
	
	// Use this for initialization
	void Start() {
		TimeScaleManager.instance.SetTimeScale(1f);
		
		GameManager.instance._arrowUI.SetActiveRecursively(true);
		// The arrow is activated before its starting local rotation is cached.
		_baseArrowRot = GameManager.instance._arrowUI.transform.localRotation.eulerAngles;
	}
	
	// Update is called once per frame
	void Update() {
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Menu)){
			GUIEventHandler1.instance.OnBackButton();
		}
	}
	
	public void ResetAimDir() {
		Quaternion q = GameManager.instance._arrowUI.transform.rotation;
		_aimDir = q * Vector3.forward;
	}

	/// <summary>
	/// Adds rotY to the arrow's local yaw, gives the camera that same yaw while keeping the
	/// camera's own pitch and roll, then moves the camera back along the flattened aim direction.
	/// </summary>
	public void RotateArrowAndCamera(float rotX, float rotY) {
		Transform uiArrowTM = GameManager.instance._arrowUI.transform;
		Vector3 angle = GameManager.instance._arrowUI.transform.localRotation.eulerAngles;
		Transform camTM = Camera.main.transform;
		
		angle.y += rotY;
		Quaternion q1 = Quaternion.Euler(angle.x, angle.y, angle.z);
		uiArrowTM.localRotation = q1;
		
		Vector3 angle2 = camTM.rotation.eulerAngles;
		Quaternion q2 = Quaternion.Euler(angle2.x, angle.y, angle2.z);
		camTM.localRotation = q2;
		
		// Built from the arrow's local rotation, whereas ResetAimDir uses its world rotation.
		_aimDir = q1 * Vector3.forward;
		
		Vector3 dir = _aimDir;
		dir.y = 0;
		dir.Normalize();
		
		// Example: a flattened aim of (0,0,1) and _distFromBall 10 put the camera 10 units behind
		// the arrow on z, at its previous height.
		Vector3 pos = uiArrowTM.position - dir * GameCamera.instance._distFromBall;
		pos.y = camTM.position.y;
		camTM.position = pos;
	}
	
	public bool IsLeftMouseDown() {
		return Input.GetMouseButtonDown(0);
	}
}
