using UnityEngine;

/// <summary>
/// Base for the application screens (title, main, shop, profile, option), all registered on
/// GameManager's app state machine.
/// </summary>
public class AppState : State
{
	public AppState(int ID) : base(GameManager.instance.appStateMachine, ID) {}
}
