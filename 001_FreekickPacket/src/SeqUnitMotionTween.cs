/*
 * Drives the bundle's target with an Animator built from _animParam. TransformAnimTarget is the
 * adapter the animator writes through: it sets local position, Euler rotation, scale and an
 * optional material color. BeginSeq snapshots the target and enables the unit. Update steps the
 * animator until it reports inactive and then destroys it. EndSeq destroys any animator still
 * running.
 */
using UnityEngine;

public class SeqUnitMotionTween : SeqUnit
{
	public class TransformAnimTarget : AnimTarget
	{
		public Transform _targetTM;
		public Material _targetMaterial;
		public string _colorName;

		protected Vector3 _basePos;
		protected Vector3 _baseRot;
		protected Vector3 _baseScale;

		/// <summary>
		/// Position, rotation and scale are snapshotted here, so the getters return the values from
		/// this call and not the current ones.
		/// </summary>
		public void Init(Transform TM, Material targetMat, string colorName)
		{
			_targetTM = TM;
			_targetMaterial = targetMat;
			_colorName = colorName;
			_basePos = _targetTM.localPosition;
			_baseRot = _targetTM.localRotation.eulerAngles;
			_baseScale = _targetTM.localScale;
		}
		
		public void SetAnimPos(Vector3 pos)
		{
			_targetTM.localPosition = pos;
		}

		public void SetAnimRot(Vector3 rot)
		{
			_targetTM.localRotation = Quaternion.Euler(rot);
		}

		public void SetAnimScale(Vector3 scale)
		{
			_targetTM.localScale = scale;
		}

		public void SetAnimColor(Color col)
		{
			if (_targetMaterial != null)
			{
				_targetMaterial.SetColor(_colorName, col);
			}
		}

		public Vector3 GetBasePos()
		{
			return _basePos;
		}

		public Vector3 GetBaseRot()
		{
			return _baseRot;
		}

		public Vector3 GetBaseScale()
		{
			return _baseScale;
		}

		/// <summary>
		/// Unlike the other getters, this reads the material's current color; it returns white when
		/// there is no material.
		/// </summary>
		public Color GetBaseColor()
		{
			if (_targetMaterial != null)
			{
				return _targetMaterial.GetColor(_colorName);
			}
			return Color.white;
		}
	};

	public AnimParam _animParam;
	public Material _animMaterial;
	public string _colorName = "_Color";
	public bool _useRealTime = true;

	protected TransformAnimTarget _animTarget = new TransformAnimTarget();
	protected Animator _animator;
	protected Rigidbody _targetRigidbody;

	public override void BeginSeq()
	{
		// With no target the unit logs and stays disabled, so Update and EndSeq find no animator.
		if (_seqBundle.target == null)
		{
			Debug.Log("Target is null (" + _comment + ")");
			return;
		}

		_animTarget.Init(_seqBundle.target.transform, _animMaterial, _colorName);
		_animator = _animParam.CreateAnimator(_animTarget);
		_animator.useRealTime = _useRealTime;
		_targetRigidbody = _seqBundle.target.rigidbody;
		enabled = true;
	}

	public override void EndSeq()
	{
		if (_animator != null)
		{
			_animator.OnDestroy();
			_animator = null;
		}
		_targetRigidbody = null;
		enabled = false;
	}

	void Update()
	{
		if (_animator != null)
		{
			// Velocities are cleared every frame before the animator writes the pose, so physics
			// does not push the body away from the animated values.
			if (_targetRigidbody != null)
			{
				_targetRigidbody.velocity = Vector3.zero;
				_targetRigidbody.angularVelocity = Vector3.zero;
			}
			_animator.Update();

			if (!_animator.IsActive)
			{
				// destroy animator
				_animator.OnDestroy();
				_animator = null;
			}
		}
	}
}
