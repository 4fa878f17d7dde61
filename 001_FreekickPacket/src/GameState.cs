/*
 * Binds each game state to the game manager's state machine by ID.
 */
using UnityEngine;

public class GameState : State
{
	public GameState(int ID) : base(GameManager.instance.gameStateMachine, ID) {}
}
