/*
 * Serialized layout for one free kick: ball and athlete positions with random variation, score
 * range, guide flag and shot settings. Constants fills _distance and _index in Awake; neither is
 * serialized, and _index stays -1 for training situations.
 */
using System;
using UnityEngine;

[Serializable]
public class Situation
{
	public int				_scoreMin;
	public int				_scoreMax = 999999;
	public Vector3			_ballPos;
	public Vector3			_ballPosVariation;
	public AthleteInfo[]	_defenders;
	public AthleteInfo[]	_attackers;
	public bool				_showGuide;

	public float			_shootPower;
	public Vector2			_shootSpin;
	public float			_shootDir;
	
	[NonSerialized]
	public int				_distance;
	
	[NonSerialized]
	public int				_index = -1;
}

[Serializable]
public class AthleteInfo
{
	public GameObject	_prefab;
	public GameObject	_womanPrefab;
	public Vector3		_pos;
	public Vector3		_posVariation;
}

[Serializable]
public class TrainingLevelInfo
{
	public Situation[]	_situation = new Situation[3];
}
