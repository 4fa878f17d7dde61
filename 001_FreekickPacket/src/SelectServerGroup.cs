/*
 * Fills the server scroll list from the network handler's received server list when the panel
 * starts, reusing existing rows and creating more from the prefab.
 */
using System;
using UnityEngine;

public class SelectServerGroup : MonoBehaviour {
	public static SelectServerGroup _instance;
	
	public UIScrollList _serverList = null;
	public GameObject _serverListItemPrefab = null;
	
	// Use this for initialization
	private void Awake() {
		_instance = this;
	}
	
	private void OnDestroy() {
        _instance = null;
	}

	private void Start() {
		NetEventHandler netEventHandler = NetEventHandler.instance;

		// 우선 현재 표시되지 않는 부분을 감춘다.
		for(int i = 0; i < _serverList.Count; ++i) {
			_serverList.GetItem(i).gameObject.transform.localScale = Vector3.zero;
		}
		
		if (netEventHandler.serverListRoot == null) {
			return;
		}
		
		for (int i = 0; i < netEventHandler.serverListRoot._serverList.Count; ++i) {
			// A row is created only when the received list is longer than the rows already
			// present.
			if (_serverList.Count <= i) {
				_serverList.CreateItem(_serverListItemPrefab);
			}

			ServerListItem item = (ServerListItem)_serverList.GetItem(i);
			item.SetData(netEventHandler.serverListRoot._serverList[i]);
			item.transform.localScale = Vector3.one;
		}
	}
}
