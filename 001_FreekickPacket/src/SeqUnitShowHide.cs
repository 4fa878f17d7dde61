/*
 * At BeginSeq, activates or deactivates the bundle's target and all its children according to
 * _show; a null target is skipped.
 */
using UnityEngine;

public class SeqUnitShowHide : SeqUnit
{
	public bool _show = true;
	
	public override void BeginSeq()
	{
		if (_seqBundle.target != null)
		{
			_seqBundle.target.SetActiveRecursively(_show);
		}
	}
}
