/*
 * Shows a modal popup over the UI. Begin hides the UIPanelManager by scale, activates this object,
 * fills the title and text, and picks a button layout from the callbacks it is given; End reverses
 * that. The OK, cancel and custom event handlers close the popup first and then run their stored
 * callback. A forced popup ignores further Begin and End calls until one of those handlers clears
 * the flag.
 */
using UnityEngine;

public class PopupWindow : MonoBehaviour
{
	public static PopupWindow _instance = null;
	
	public UIBtnWWW		_popupButtonOK		= null;
	public UIButton		_popupButtonCancel	= null;
	
	public UIBtnWWW		_popupButtonCenterOK		= null;
	public UIButton		_popupButtonCenterCancel	= null;
	public UIButton		_popupButtonCustom	= null;
	
	public SpriteTextHelper	_popupTitle	= null;
	public SpriteTextHelper	_popupText	= null;
	
	public SpriteTextHelper	_popupCustomButtonSTH = null;
	
	public GameObject	_popupLoadingGO	= null;

	public delegate void	Func1();
	protected Func1			_func_popCommonOK		= null;
	protected Func1			_func_popCommonCancel	= null;
	protected Func1			_func_popCustom	= null;
	
	public bool isShow{get{return _isShow;}}
	protected bool			_isShow	= false;
	
	protected bool			_force	= false;
	
	void	Awake()
	{
		_instance = this;
		// Starting inactive keeps the popup hidden until the first Begin.
		this.gameObject.SetActiveRecursively(false);
	}
	

	public void	Begin(Func1 funcOK, Func1 funcCancel, string msgTitle, string msgText, bool force)
	{
		// While a forced popup is up, a new Begin is dropped and the current popup stays.
		if(_force)
			return;
		
		_force = force;
		
		// The URL and the custom button are reset on every Begin, so SetURL and SetCustomButton
		// must be called after it.
		SetURL(string.Empty);
		SetCustomButton(null, string.Empty);
		
		UIPanelManager.instance.gameObject.transform.localScale = Vector3.zero;
		
		_isShow = true;

		this.gameObject.SetActiveRecursively(true);
		
		_popupTitle.Refresh(msgTitle);
		_popupText.Refresh(msgText);
		
		_func_popCommonOK = funcOK;
		_func_popCommonCancel = funcCancel;
		
		
		// Both callbacks give side OK and cancel buttons, only OK gives a centered OK, only cancel
		// gives a centered cancel, and none shows no buttons.
		if(null == _func_popCommonOK && null == _func_popCommonCancel)
		{
			_popupButtonOK.transform.localScale = Vector3.zero;
			_popupButtonCancel.transform.localScale = Vector3.zero;
			
			_popupButtonCenterOK.transform.localScale = Vector3.zero;
			_popupButtonCenterCancel.transform.localScale = Vector3.zero;
		}
		else if(null != _func_popCommonOK && null != _func_popCommonCancel)
		{
			_popupButtonOK.transform.localScale = Vector3.one;
			_popupButtonCancel.transform.localScale = Vector3.one;
			
			_popupButtonCenterOK.transform.localScale = Vector3.zero;
			_popupButtonCenterCancel.transform.localScale = Vector3.zero;
		}
		else if(null != _func_popCommonOK)
		{
			_popupButtonOK.transform.localScale = Vector3.zero;
			_popupButtonCancel.transform.localScale = Vector3.zero;
			
			_popupButtonCenterOK.transform.localScale = Vector3.one;
			_popupButtonCenterCancel.transform.localScale = Vector3.zero;
		}
		else if(null != _func_popCommonCancel)
		{
			_popupButtonOK.transform.localScale = Vector3.zero;
			_popupButtonCancel.transform.localScale = Vector3.zero;
			
			_popupButtonCenterOK.transform.localScale = Vector3.zero;
			_popupButtonCenterCancel.transform.localScale = Vector3.one;
		}
		
		
		
		// The loading indicator shows whenever there is no OK callback, including the cancel-only
		// layout.
		if(null == _func_popCommonOK)
			_popupLoadingGO.transform.localScale = Vector3.one;
		else
			_popupLoadingGO.transform.localScale = Vector3.zero;
	}
	
	public void	Begin(Func1 funcOK, Func1 funcCancel, string msgTitle, string msgText)
	{
		this.Begin(funcOK, funcCancel, msgTitle, msgText, false);
	}
	
	public void	End()
	{
		if(_force)
			return;
		
		UIPanelManager.instance.gameObject.transform.localScale = Vector3.one;
		
		_isShow = false;
		
		this.gameObject.SetActiveRecursively(false);
	}
	
	
	public void	SetURL(string url)
	{
		_popupButtonOK.URL = url;
		_popupButtonCenterOK.URL = url;
	}
	
	public void	SetCustomButton(Func1 func, string caption)
	{
		if(null == func)
		{
			_popupButtonCustom.transform.localScale = Vector3.zero;
			
			return;
		}
		
		_popupButtonCustom.transform.localScale = Vector3.one;
		
		_func_popCustom = func;
		
		_popupCustomButtonSTH.Refresh(caption);
	}
	
	
	
	public	void	Event_OK()
	{
		// Clearing _force first lets End close a forced popup. The callback runs after End, so it
		// can open a new popup without that popup being closed.
		_force = false;
		
		End();

		if(null != _func_popCommonOK)
			_func_popCommonOK();
	}
	
	public	void	Event_Cancel()
	{
		_force = false;
		
		End();
		
		if(null != _func_popCommonCancel)
			_func_popCommonCancel();
	}
	
	public void	Event_Custom()
	{
		_force = false;
		
		End();
		
		if(null != _func_popCustom)
			_func_popCustom();
	}
	
	public void	OnBackButton()
	{
		// The back button only closes popups that offer cancel.
		if(null != _func_popCommonCancel)
			Event_Cancel();
	}
}
