/*
 * Exposes itself through the static _instance from Awake until OnDestroy, giving other code its
 * message and drink-count text helpers, and calls Refresh on Start.
 */
using UnityEngine;

public class NotEnoughEnergyGroup : MonoBehaviour 
{
    public static NotEnoughEnergyGroup _instance = null;
	
	public SpriteTextHelper	_messageSTH = null;
    public SpriteTextHelper	_drinkCountSTH = null;
	
	void	Awake()
	{
		_instance = this;
	}
	
	void	OnDestroy()
	{
		_instance = null;
	}
	
	void	Start()
	{
		Refresh();
	}
	
    public void Refresh()
    {
    }
}
