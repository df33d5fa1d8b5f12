/*
 * Central enemy component. On start it finds the object tagged Player, builds its StateMachine
 * from the AI code LevelInfo supplies, and copies the active state's name into an inspector field
 * each frame. States and behaviours read its agent, animator, speeds and sounds. They also call
 * its two visibility tests: whether the enemy sees the player, and whether the player's camera
 * sees the enemy. Hearing and trigger contact with the player are passed on to the state machine.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class Enemy : MonoBehaviour
{
    public float sightDistance = 10.0f;
    public float reachDistance = 5.0f;
    public float fieldOfView = 85.0f;

    private StateMachine stateMachine;
    private NavMeshAgent agent;
    /// <summary>
    /// Shown in the inspector only, and overwritten each frame with the active state's ToString.
    /// </summary>
    [SerializeField] private string currentState;

    public AIPath path;
    private GameObject player;
    private Camera playerCamera;
    private Vector3 lastKnownPos;

    /// <summary>
    /// Height above the enemy's origin used as its eye point for sight rays and as the origin of
    /// the damage it deals.
    /// </summary>
    public float eyeHeight;

    public Animator animator;
    public SkinnedMeshRenderer mesh;

    [SerializeField] private LayerMask mask;
    public float walkSpeed = 3.5f;
    public float sprintSpeed = 10.0f;
    /// <summary>
    /// Multiplier for footstep volume. StateMachine lowers it to 0.1 for the quiet patrol types.
    /// </summary>
    public float volume = 1.0f;

    // Properties
    public NavMeshAgent Agent { get { return agent; } }
    public GameObject Player { get { return player; } }
    public Vector3 LastKnownPos 
    { 
        get { return lastKnownPos; }
        set { lastKnownPos = value; }
    }

    public float DistanceFromPlayer
    {
        get
        {
            return Vector3.Distance(player.transform.position, transform.position);
        }
    }

    // Audio
    public AudioSource EnemyVoice;
    public AudioSource EnemyStep;
    public AudioClip attackSound;
    public List<AudioClip> footsteps;
    public List<AudioClip> screams;
    public List<AudioClip> breaths;
    public List<AudioClip> growls;
    public List<AudioClip> laughs;
    public List<AudioClip> stalks;

    void Awake()
    {
        // Runs in Awake, so the AI code is randomised before Start reads it through GetEnemyAI.
        LevelInfo.RandomizeAI();
    }

    void Start()
    {
        stateMachine = GetComponent<StateMachine>();
        agent = GetComponent<NavMeshAgent>();

        // Needs an object tagged Player that has a PlayerLook component, because the next line
        // reads that component.
        player = GameObject.FindGameObjectWithTag("Player");
        playerCamera = player.GetComponent<PlayerLook>().cam;

        stateMachine.Initialize(LevelInfo.GetEnemyAI());
    }

    void Update()
    {
        currentState = stateMachine.activeState.ToString();
    }

    public bool CanSeePlayer()
    {
        if (player != null)
        {
            // Three tests in order: the player is within sightDistance, within fieldOfView degrees
            // of forward, and the first thing a ray from the eye point hits.
            if(Vector3.Distance(transform.position, player.transform.position) < sightDistance)
            {
                // Equal to the player's origin minus the eye point, so this is the direction from
                // the enemy's eye to the player's origin.
                Vector3 targetDirection = player.transform.position - transform.position - Vector3.up * eyeHeight;
                float angleToPlayer = Vector3.Angle(targetDirection, transform.forward);
                // Vector3.Angle returns 0 to 180 degrees, so only the upper bound restricts. A
                // fieldOfView of 85 allows a cone 170 degrees wide.
                if(angleToPlayer >= -fieldOfView && angleToPlayer <= fieldOfView)
                {
                    Ray ray = new Ray(transform.position + Vector3.up * eyeHeight, targetDirection);
                    RaycastHit hitInfo;
                    if(Physics.Raycast(ray, out hitInfo, sightDistance))
                    {
                        Debug.DrawRay(ray.origin, ray.direction * sightDistance);
                        // The first hit must be the player object itself; anything in between
                        // blocks sight.
                        if (hitInfo.transform.gameObject == player)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    public bool SeenByPlayer()
    {
        if (player != null)
        {
            // Mirrors CanSeePlayer from the player's camera: a distance test, a cone of two thirds
            // of the camera's vertical field of view on each side, then a ray. A 60-degree camera
            // gives 40 degrees either way.
            if (Vector3.Distance(playerCamera.transform.position, transform.position) < sightDistance)
            {
                // Aims at a point one unit below the enemy's origin for the angle check.
                Vector3 targetDirection = transform.position - playerCamera.transform.position - Vector3.up * 1.0f;
                float angleToPlayer = Vector3.Angle(targetDirection, playerCamera.transform.forward);

                if (angleToPlayer >= -(playerCamera.fieldOfView * 2.0f / 3.0f) && angleToPlayer <= (playerCamera.fieldOfView * 2.0f / 3.0f))
                {
                    // The ray is tilted upward by five times eyeHeight. For example, an eyeHeight
                    // of 1.6 adds 8 units upward to the direction.
                    Ray ray = new Ray(playerCamera.transform.position, targetDirection + Vector3.up * eyeHeight * 5.0f);

                    Debug.DrawRay(ray.origin, ray.direction * sightDistance);

                    if (Physics.Raycast(ray, out RaycastHit hitInfo, sightDistance))
                    {
                        if (hitInfo.transform.gameObject == gameObject)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        return false;
    }

    public void HeardPlayer()
    {
        stateMachine.HeardPlayer();
    }

    /// <summary>
    /// Called every physics step while the player stays inside the enemy's trigger, so the contact
    /// reaction repeats.
    /// </summary>
    private void OnTriggerStay(Collider collider)
    {
        if (collider.gameObject == player)
        {
            stateMachine.CollideWithPlayer();
        }
    }

    // Audio
    public void Say(AudioClip clip, float vol)
    {
        EnemyVoice.PlayOneShot(clip, vol);
    }
    public void Step(AudioClip clip, float vol)
    {
        // Footsteps are scaled by volume, while voice lines from Say are not.
        EnemyStep.PlayOneShot(clip, vol * volume);
    }
}
