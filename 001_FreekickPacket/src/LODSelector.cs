/*
 * Shows exactly one of the _LOD_Models at a time, chosen by the distance from the main camera. The
 * chosen model is activated and its animation is handed to the Athlete component on the same
 * object. Init hides every model and then shows level 0.
 */
using UnityEngine;

public class LODSelector : MonoBehaviour {
	public GameObject[] _LOD_Models;
	public float _distancePerLevel;
	
	protected int _curLevel;
	
	protected Transform _TM;
	protected GameObject _gameObj;
	
	protected Athlete _athlete;
	
	// Use this for initialization
	void Awake() {
		_TM = transform;
		_gameObj = gameObject;
		
		_athlete = _gameObj.GetComponent(typeof(Athlete)) as Athlete;
	}
	
	// Use this for initialization
	void Start() {
		Init();
	}
	
	void CheckLevel() {
		Vector3 camPos = Camera.main.transform.position;
		
		Vector3 dist = _TM.position - camPos;
		float camDist = dist.magnitude;
		
		// Example: _distancePerLevel 10 at a distance of 25 gives level 2; with only two models it
		// is clamped to 1.
		int level = (int)(camDist / _distancePerLevel);
		if ( level < 0 ) {
			level = 0;
		}
		if ( level >= _LOD_Models.Length ) {
			level = _LOD_Models.Length - 1;
		}
		
		if ( level != _curLevel ) {
			ChangeCurLevel(level);
		}
	}
	
	void Init() {
		foreach ( GameObject modelObj in _LOD_Models ) {
			modelObj.SetActiveRecursively(false);
		}
		
		ChangeCurLevel(0);
	}
	
	void ChangeCurLevel(int level) {
		// Hides the old model only when the index is in range; _curLevel starts at 0, so the first
		// call from Init hides model 0 and then shows it again.
		if ( _curLevel >= 0 && _curLevel < _LOD_Models.Length ) {
			GameObject restoreModel = _LOD_Models[_curLevel];
			restoreModel.SetActiveRecursively(false);
		}

		_curLevel = level;
		GameObject currentModel = _LOD_Models[_curLevel];
		currentModel.SetActiveRecursively(true);
		// The Athlete's animation must follow the visible model.
		_athlete.anim = currentModel.animation;
	}
}
