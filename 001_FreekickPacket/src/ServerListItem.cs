/*
 * A server row that keeps the server it shows, displays its name and picks a state animation from
 * liveness and login percent.
 */
using UnityEngine;

public class ServerListItem : UIListItem
{
	public PackedSprite		_statePackedSprite;
	public SpriteTextHelper	_nameSpriteTextHelper;
	
	protected NetEventHandler.Server _server;
	
	public NetEventHandler.Server serverData
	{
	    get
	    {
	        return _server;
	    }    
	}
	
	//------------------------------------------------------------
	public void SetData(NetEventHandler.Server server)
	{
		_server = server;
		
		_nameSpriteTextHelper.Refresh(new object[] { server._name });
			
		 if(server._isAlive)
		{ 
			// Below 50 shows empty, 50 to 74 shows busy, and 75 or more shows full, so 74 is busy
			// and 75 is full. A server that is not alive shows closed whatever its percent.
			if (server._loginPercent < 50)	
				_statePackedSprite.DoAnim("empty");  // 0 ~ 50%
			else if (server._loginPercent < 75)	
				_statePackedSprite.DoAnim("busy"); // 50 ~ 75%
			else
				_statePackedSprite.DoAnim("full"); // 75 ~ 100%		
		} 
		else 
		{
			_statePackedSprite.DoAnim("closed");
		}
	}
}
