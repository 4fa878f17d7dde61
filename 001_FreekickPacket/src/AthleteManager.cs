/*
 * Keeps one scene-wide registry of athletes and obstacle panels, reached through a static instance
 * set in Awake, and builds the player's own kicker. CreateMainAthlete picks a prefab by saved
 * gender, instantiates it, applies each saved worn item, refreshes its parts and stats, then
 * starts the Idle clip. The kicker is taken out of _athletes, so type queries, AI toggles and bulk
 * inputs reach only the other registered athletes. _lastShotAthlete is cleared whenever the
 * athlete it refers to is removed or destroyed, or when the lists are cleared. The
 * collider-trigger toggles walk the panel list or the athlete list.
 */
using UnityEngine;
using System.Collections;

public class AthleteManager : MonoBehaviour
{	
	/*******************************
	 static member
	 ******************************/
	public static AthleteManager instance = null;
	
   
    /// <summary>
    /// The player's kicker, created only by CreateMainAthlete and released by DestroyMainAthlete;
    /// it is not kept in _athletes.
    /// </summary>
    protected Athlete _mainAthlete;
    /// <summary>
    /// Reset to null by RemoveAthlete, DestroyMainAthlete and Clear when it matches the athlete
    /// leaving, so it does not keep pointing at one of them.
    /// </summary>
    protected Athlete _lastShotAthlete;
  
	/// <summary>
	/// Untyped lists: the foreach loops cast each entry, so _athletes must hold only Athlete
	/// objects and _panels only AthletePanel objects.
	/// </summary>
	protected ArrayList _athletes = new ArrayList();
	protected ArrayList _panels = new ArrayList();

    public Athlete mainAthlete
	{
		get{ return _mainAthlete;}
		set{_mainAthlete = value;}
	}

    public Athlete lastShotAthlete
	{
		get{ return _lastShotAthlete;}
		set{_lastShotAthlete = value;}
	}
	
   
	/*******************************
	 public method
	 ******************************/
	void Awake()
	{
		// Overwritten by whichever manager wakes last; AthletePanel.Reset and Ball depend on it
		// being set before they use it.
		instance = this;
	}
	
	public void CreateMainAthlete()
	{		
		// A second call keeps the existing kicker; call DestroyMainAthlete first to rebuild it,
		// for example after a gender or outfit change.
		if(_mainAthlete == null)
		{
            // The prefab follows the saved gender, and the same gender is used below to read the
            // worn items.
            GameObject prefab = SaveData.GetGender() == ShopItemInfo.Gender.Man ? Constants.instance._mainAthletePrefab : Constants.instance._mainWAthletePrefab;
            
            if(prefab != null)
            {				
				GameObject go =  (GameObject)Instantiate(prefab);
				_mainAthlete = (Athlete)go.GetComponent(typeof(Athlete));
				_mainAthlete._type = Athlete.Type.KICKER;

				// Removing an athlete that is not in the list does nothing, so this is harmless if
				// the new kicker was never added.
				RemoveAthlete(_mainAthlete);

                // Each equip slot is checked in turn; -1 marks a slot with nothing worn, and that
                // slot keeps the prefab's own part.
                for (int i = 0; i < ShopItemInfo.EquipPosCount; ++i)
                {
                    int weardItemId = SaveData.GetWearedItemID(SaveData.GetGender(), i);
                    if (weardItemId != -1)
                    {
                        _mainAthlete.ReplaceMultipartsElement(weardItemId);
                    }
                }


                _mainAthlete.RefreshMultiparts();

				// 주요 스탯 설정
				_mainAthlete.RefreshStatAsMainAthlete();				

				// 기본 애니메이션을 틀어준다.
				go.animation.Play("Idle", PlayMode.StopAll);
					
			}
		}
	}
	
	public void DestroyMainAthlete()
	{
        // Compared before _mainAthlete is nulled, because the check needs the old reference.
        if (_lastShotAthlete == _mainAthlete)
        {
            _lastShotAthlete = null;
        }
       

        if (_mainAthlete != null)
		{
			CommonAction.SafeDestroy(_mainAthlete.gameObj);
			_mainAthlete = null;
		}
	}

	public void AddAthlete(Athlete athlete)
    {
		_athletes.Add(athlete);
	}
	
	public void RemoveAthlete(Athlete athlete)
	{
		_athletes.Remove(athlete);        
        if (athlete == _lastShotAthlete) _lastShotAthlete = null;
	}

	public void AddPanel(AthletePanel panel)
	{
		_panels.Add(panel);
	}
	
	public void RemovePanel(AthletePanel panel)
	{
		_panels.Remove(panel);
	}


	/// <summary>
	/// Empties both registries but leaves _mainAthlete as it is.
	/// </summary>
	public void Clear()
	{
        _lastShotAthlete = null;

		_athletes.Clear();
		_panels.Clear();
	}	
	
	public bool IsAthleteTypeExist(Athlete.Type type)
	{
        

		foreach(Athlete athlete in _athletes)
		{
			if(athlete._type == type) return true;		
		}
		
		return false;
	}

	public void ActivateAI(Athlete.Type type, bool bActivate)
	{
		foreach(Athlete athlete in _athletes)
		{
            if (athlete._type == type)
            {               
                athlete.runAI = bActivate;
            }
		}		
	}
	
	public void SetInputToAllAthlete(Athlete.StateID inputID)
	{
		foreach(Athlete athlete in _athletes)
		{
			athlete.Input(inputID);		
		}
	}

	/// <summary>
	/// Returns the earliest-added match, or null if none of that type is registered.
	/// </summary>
	public Athlete GetFirstAthlete(Athlete.Type type)
	{
		foreach(Athlete athlete in _athletes)
		{
			if(type == athlete._type)
			{
				return athlete;
			}
		}

		return null;
	}

    public Athlete GetRandomAthlete()
    {
        int index = CommonAction.RandomValue(0, _athletes.Count - 1);
        // Returns null instead of indexing when the drawn index is not below Count.
        if (index < _athletes.Count)
        {
            return (Athlete)_athletes[index];
        }

        return null;
    }

	/// <summary>
	/// AthletePanel.Reset puts back the trigger flags each panel recorded in its Awake, undoing
	/// this change.
	/// </summary>
	public void ChangePanelCollidersTriggerProperty(bool bTrigger)
	{
		foreach(AthletePanel panel in _panels)
		{
			Component[] comps = panel.GetComponentsInChildren(typeof(Collider));
			foreach(Collider col in comps)
			{
				col.isTrigger = bTrigger;
			}
		}
	}

	public void ChangeAthleteCollidersTriggerProperty(Athlete.Type type, bool bTrigger)
	{
		foreach(Athlete athlete in _athletes)
		{
			if(athlete._type == type)
			{
				Component[] comps = athlete.GetComponentsInChildren(typeof(Collider));
				foreach(Collider col in comps)
				{
					col.isTrigger = bTrigger;
				}
			}
		}
	}
	
	
}
