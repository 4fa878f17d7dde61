/*
 * A list row that shows an ID and a status string in its two sprite-text fields.
 */
using UnityEngine;

public class RivalListItem : MonoBehaviour {

	public SpriteTextHelper _nameSTH = null;
	public SpriteTextHelper _statusSTH = null;
	
	public void Refresh( string id, string status )
	{
		_nameSTH.Refresh(new object[] { id });
		_statusSTH.Refresh(new object[] { status });
	}
}
