using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Does the engine's part of loading a level: lays the level out in code, as a scene would hold it.
/// </summary>
public class Level
{
    public GameObject player;
    public GameObject hearing;
    public Camera cam;
    public AIPath path;
    public GameObject enemy;
    public Light lamp;
    public GameObject debugLight;

    public static Level Load(int seed, float playerX, float playerZ)
    {
        Engine.Clear();
        UnityEngine.Random.InitState(seed);
        Level level = new Level();

        level.player = new GameObject("Player");
        level.player.tag = "Player";
        level.player.transform.position = new Vector3(playerX, 0.0f, playerZ);
        level.player.AddComponent<PlayerMotor>();
        level.player.AddComponent<Collider>().radius = 0.5f;

        level.hearing = new GameObject("Hearing");
        level.hearing.transform.position = level.player.transform.position;
        Collider hearingVolume = level.hearing.AddComponent<Collider>();
        hearingVolume.radius = 3.0f;
        hearingVolume.isTrigger = true;
        level.hearing.AddComponent<EnemyHearing>();

        level.path = new GameObject("Path").AddComponent<AIPath>();
        foreach (Vector3 corner in new[] { new Vector3(-8.0f, 0.0f, -8.0f), new Vector3(8.0f, 0.0f, -8.0f),
            new Vector3(8.0f, 0.0f, 8.0f), new Vector3(-8.0f, 0.0f, 8.0f) })
        {
            GameObject waypoint = new GameObject("Waypoint");
            waypoint.transform.position = corner;
            level.path.waypoints.Add(waypoint.transform);
        }

        level.enemy = new GameObject("Enemy");
        level.enemy.tag = "Enemy";
        level.enemy.transform.position = level.path.waypoints[0].position;
        level.enemy.AddComponent<StateMachine>();
        NavMeshAgent agent = level.enemy.AddComponent<NavMeshAgent>();
        Enemy enemy = level.enemy.AddComponent<Enemy>();
        // A solid body that rays hit, and a trigger that touches the player.
        level.enemy.AddComponent<Collider>().radius = 0.5f;
        Collider reach = level.enemy.AddComponent<Collider>();
        reach.radius = 0.75f;
        reach.isTrigger = true;
        enemy.path = level.path;
        enemy.animator = level.enemy.AddComponent<Animator>();
        enemy.mesh = level.enemy.AddComponent<SkinnedMeshRenderer>();
        enemy.EnemyVoice = level.enemy.AddComponent<AudioSource>();
        enemy.EnemyStep = level.enemy.AddComponent<AudioSource>();
        enemy.footsteps = new List<AudioClip> { new AudioClip("step1"), new AudioClip("step2") };
        enemy.screams = new List<AudioClip> { new AudioClip("scream1"), new AudioClip("scream2") };
        enemy.attackSound = new AudioClip("attack");
        // SeenByPlayer tilts its ray up by five eye heights: 0.2 aims it at the enemy's body.
        enemy.eyeHeight = 0.2f;
        agent.speed = enemy.walkSpeed;
        agent.stoppingDistance = 1.5f;

        GameObject eye = new GameObject("Camera");
        eye.transform.position = level.player.transform.position + Vector3.up * 1.6f;
        eye.transform.LookAt(level.enemy.transform.position);
        level.cam = eye.AddComponent<Camera>();
        level.player.AddComponent<PlayerLook>().cam = level.cam;

        GameObject lampObject = new GameObject("Lamp");
        level.lamp = lampObject.AddComponent<Light>();
        LightFlicker flicker = lampObject.AddComponent<LightFlicker>();
        typeof(LightFlicker).GetField("lamp", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(flicker, lampObject);

        level.debugLight = new GameObject("DebugLight");
        level.debugLight.AddComponent<DebugLight>();
        return level;
    }
}

/// <summary>
/// Plays the level: seed, seconds (30), player x and z (0 0); prints one line a second.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        int seed = args.Length > 0 ? int.Parse(args[0]) : 0;
        int seconds = args.Length > 1 ? int.Parse(args[1]) : 30;
        float playerX = args.Length > 2 ? float.Parse(args[2], CultureInfo.InvariantCulture) : 0.0f;
        float playerZ = args.Length > 3 ? float.Parse(args[3], CultureInfo.InvariantCulture) : 0.0f;

        Level level = Level.Load(seed, playerX, playerZ);
        Enemy enemy = level.enemy.GetComponent<Enemy>();
        StateMachine stateMachine = level.enemy.GetComponent<StateMachine>();
        PlayerMotor motor = level.player.GetComponent<PlayerMotor>();
        for (int frame = 1; frame <= seconds * 60; frame++)
        {
            Engine.Step(1.0f / 60.0f);
            if (frame % 60 != 0)
            {
                continue;
            }
            List<string> clips = new List<string>();
            foreach (AudioSource source in new[] { enemy.EnemyVoice, enemy.EnemyStep })
            {
                foreach ((AudioClip clip, float volume) in source.played)
                {
                    clips.Add($"{clip.name}@{volume:F2}");
                }
                source.played.Clear();
            }
            Console.WriteLine(
                $"{frame / 60,3}s {stateMachine.activeState}/{stateMachine.activeState.navigation.GetType().Name}"
                + $" at {enemy.transform.position} walking={enemy.animator.GetBool("isWalking")}"
                + $" running={enemy.animator.GetBool("isRunning")} health={motor.health:F0} sanity={motor.sanity:F1}"
                + $" lamp={level.lamp.intensity:F1} debugLight={level.debugLight.activeSelf}"
                + $" clips: {string.Join(" ", clips)}");
        }
    }
}
