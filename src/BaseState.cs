/*
 * Base for the high-level states. StateMachine fills in enemy, stateMachine and navigation before
 * calling Enter, and player events are passed on to the navigation behaviour.
 */
using UnityEngine;

public abstract class BaseState
{
    public Enemy enemy;
    public StateMachine stateMachine;
    public BaseCriteria navigation;
    /// <summary>
    /// Set when the player is heard. AttackState clears it at the end of each Perform.
    /// </summary>
    protected bool heardPlayer = false;

    public abstract void Enter();
    public abstract void Perform();
    public abstract void Exit();

    public void HeardPlayer()
    {
        heardPlayer = true;
        navigation.HeardPlayer();
    }

    public void CollideWithPlayer()
    {
        navigation.CollideWithPlayer();
    }
}
