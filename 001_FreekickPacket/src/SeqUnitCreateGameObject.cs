/*
 * Sequence step that instantiates a prefab when it begins, either attached to the bundle's target
 * or standing alone, and can make it the bundle's new target.
 */
using UnityEngine;

/// <summary>
/// 创建预制物体的单元
/// </summary>
public class SeqUnitCreateGameObject : SeqUnit
{
	public GameObject _prefab;
	public bool _attachToBundleTarget;		// 是否附着到序列对象上
	public bool _destroyOnUnitEnd;			// 当一个单元结束时是否销毁
	public bool _setBundleTarget;			// 是否把新创建的物件设成序列的目标对象，特别注意，以前序列有目标对象的话，可能会自动销毁这个目标物件

	protected GameObject _createdObj;		// 创建的物件，附着或不附着都记住

	public override void BeginSeq()
	{
		if (_prefab != null)
		{
			// 如果附着到序列对象上，就创建新物件并附到序列的目标对象上，如果不附着，就创建新物件而不附着
			if (_attachToBundleTarget)
			{
				_createdObj = CommonAction.CreateGameObjectAndAttach(_prefab, _seqBundle.target);
			}
			else
			{
				_createdObj = (GameObject)Object.Instantiate(_prefab);
			}
			
			if (_setBundleTarget)
			{
				// Only one side owns the object: if this unit destroys it at its end the bundle
				// must not; otherwise the bundle destroys it when it ends or its target is
				// replaced.
				_seqBundle.SetTarget(_createdObj, !_destroyOnUnitEnd);
			}
		}
	}
	
	public override void EndSeq()
	{
		if (_destroyOnUnitEnd && _createdObj != null)
		{
			CommonAction.SafeDestroy(_createdObj);
		}
		_createdObj = null;
	}
}
