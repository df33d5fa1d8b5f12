/*
 * Runs an enemy's current state each frame and supplies each new state with its navigation
 * behaviour. Initialize decodes one byte into three behaviours (patrol, attack and search) and
 * starts in PatrolState. ChangeState exits the old state, wires the new one to this machine, the
 * Enemy and the behaviour matching its type, then enters it. Hearing and collision events go to
 * the active state.
 */
using UnityEngine;

public class StateMachine : MonoBehaviour
{
    public BaseState activeState;

    /// <summary>
    /// Built once by Initialize and reused. Every entry into a state of the same kind gets the same
    /// object, with its timers and flags intact.
    /// </summary>
    private BaseCriteria patrolAI;
    private BaseCriteria attackAI;
    private BaseCriteria searchAI;

    public void Initialize(byte ai)
    {
        // Setting the upper four bits leaves only the low nibble to choose a behaviour. For
        // example, ai 0b0010_0100 becomes 0b1111_0100, which is PatrolStalking. A low nibble of 0,
        // or of 8 to 15, gives PatrolBase.
        switch(ai | 0b_1111_0000) // patrol ai
        {
            case 0b_1111_0001:
                patrolAI = new PatrolAdvanced();
                break;
            case 0b_1111_0010:
                patrolAI = new PatrolShy();
                break;
            case 0b_1111_0011:
                patrolAI = new PatrolSmell();
                break;
            case 0b_1111_0100:
                patrolAI = new PatrolStalking();
                GetComponent<Enemy>().volume = .1f;
                break;
            case 0b_1111_0101:
                patrolAI = new PatrolStalkingSanity();
                GetComponent<Enemy>().volume = .1f;
                break;
            case 0b_1111_0110:
                patrolAI = new PatrolInvisible();
                GetComponent<Enemy>().volume = .1f;
                break;
            case 0b_1111_0111:
                patrolAI = new PatrolTeleport();
                break;
            default:
                patrolAI = new PatrolBase();
                break;
        }

        // Only bits 4 and 5 survive. Bit 4 set with bit 5 clear, as in 0b0001_0000, selects
        // AttackOmniscient; anything else gives AttackBase.
        switch(ai | 0b_1100_1111) // attack ai
        {
            case 0b_1101_1111:
                attackAI = new AttackOmniscient();
                break;
            default:
                attackAI = new AttackBase();
                break;
        }

        // Only bits 6 and 7 survive; with both clear SearchBase is used, otherwise searchAI stays
        // null.
        switch(ai | 0b_11_1111) // search ai
        {
            case 0b_11_1111:
                searchAI = new SearchBase();
                break;
        }

        ChangeState(new PatrolState());
    }

    void Update()
    {
        if (activeState != null)
        {
            activeState.Perform();
        }
    }

    /// <summary>
    /// Exit runs on the old state before the swap, and Enter runs only after wiring. That way
    /// navigation is already set when Enter calls SetUp on it.
    /// </summary>
    public void ChangeState(BaseState newState)
    {
        if(activeState != null)
        {
            // Perform clean up actions in current state
            activeState.Exit();
        }

        activeState = newState;

        if(activeState != null)
        {
            // Set up the references in the new state
            activeState.stateMachine = this;
            activeState.enemy = GetComponent<Enemy>();
            // This relies on activeState already being the new state, because DecodeCriteria
            // chooses by its type.
            activeState.navigation = DecodeCriteria();
            activeState.Enter(); // Set up for new state
        }
    }

    public void HeardPlayer()
    {
        activeState.HeardPlayer();
    }

    public void CollideWithPlayer()
    {
        activeState.CollideWithPlayer();
    }

    private BaseCriteria DecodeCriteria()
    {
        if(activeState is PatrolState)
        {
            return patrolAI;
        }
        else if(activeState is AttackState)
        {
            return attackAI;
        }
        else if(activeState is SearchState)
        {
            return searchAI;
        }
        
        return null;
    }
}
