/// <summary>
/// A screen state. Begin is required, and the other members do nothing by default.
/// </summary>
public abstract class Phase
{
	public abstract void Begin();

	public virtual void End()
	{
	}

	public virtual void Update()
	{
	}

	public virtual void OnBackButton()
	{
	}

	public virtual bool isOnlinePhase()
	{
		return true;
	}

	public virtual bool isAuthPhase()
	{
		return false;
	}

	// as on a MonoBehaviour, for the phases that make and drop scene objects
	protected static UnityEngine.Object Instantiate(UnityEngine.Object original) { return UnityEngine.Object.Instantiate(original); }
	protected static void Destroy(UnityEngine.Object obj) { UnityEngine.Object.Destroy(obj); }
}
