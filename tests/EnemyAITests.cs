/*
 * These xUnit tests load a level seeded so that the enemy draws a chosen AI byte, then drive the
 * engine in fixed 1/60 s frames and check positions, speeds, states and sounds. Load, Run,
 * MovePlayer and LookAway set up each scene. EnemyOf and StateOf read back the Enemy component and
 * the active state. The engine and the level are shared globals, so each test reloads the level
 * before acting on it.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

/// <summary>
/// Each behaviour played in the example's level on the stand-in engine, then the rules they rest
/// on. The scene is static, so the tests share one class and run one at a time.
/// </summary>
public class EnemyAITests
{
    /// <summary>
    /// Each Engine.Step advances time by this amount, so 60 steps make one second of play.
    /// </summary>
    private const float Frame = 1.0f / 60.0f;

    /// <summary>
    /// Loads the level with the first seed under which Enemy.Awake draws the given AI byte.
    /// </summary>
    private static Level Load(int ai, float playerX, float playerZ)
    {
        // Seeds are tried from 1 upward, because of the pre-increment. The loop re-seeds and
        // re-rolls until GetEnemyAI matches, and it has no cap. The matching seed is then passed
        // to Level.Load, which is expected to draw the same byte again.
        int seed = 0;
        do
        {
            UnityEngine.Random.InitState(++seed);
            LevelInfo.RandomizeAI();
        }
        while (LevelInfo.GetEnemyAI() != ai);
        return Level.Load(seed, playerX, playerZ);
    }

    /// <summary>
    /// The frame count is seconds divided by Frame, rounded. For example, 1.9 s gives 114 steps and
    /// 0.2 s gives 12.
    /// </summary>
    private static void Run(float seconds)
    {
        for (int frame = 0; frame < Math.Round(seconds / Frame); frame++)
        {
            Engine.Step(Frame);
        }
    }

    private static Enemy EnemyOf(Level level)
    {
        return level.enemy.GetComponent<Enemy>();
    }

    private static BaseState StateOf(Level level)
    {
        return level.enemy.GetComponent<StateMachine>().activeState;
    }

    /// <summary>
    /// Moves the player with its camera and hearing volume.
    /// </summary>
    private static void MovePlayer(Level level, float x, float z)
    {
        // Applying one offset to the player, the hearing volume and the camera keeps their spacing
        // and heights, where setting each position directly would not.
        Vector3 offset = new Vector3(x, 0.0f, z) - level.player.transform.position;
        level.player.transform.position = level.player.transform.position + offset;
        level.hearing.transform.position = level.hearing.transform.position + offset;
        level.cam.transform.position = level.cam.transform.position + offset;
    }

    private static void LookAway(Level level)
    {
        // Aims the camera down +z from where it stands, so the enemy no longer counts as looked at
        // in the tests that use this.
        level.cam.transform.LookAt(level.cam.transform.position + new Vector3(0.0f, 0.0f, 10.0f));
    }

    /// <summary>
    /// Plays the first frame, then hands the patrol state a fresh stalker of the given type, as the
    /// deprecated forms have no byte of their own.
    /// </summary>
    private static void Stalker(Level level, Type criteria)
    {
        // Steps one frame first so that the patrol state is active before its navigation is
        // replaced. Sanity is raised to 1000, far above the 100 the sanity test starts below, so a
        // sanity limit is not reached during the short runs.
        Engine.Step(Frame);
        level.player.GetComponent<PlayerMotor>().sanity = 1000.0f;
        BaseCriteria navigation = (BaseCriteria)Activator.CreateInstance(criteria);
        navigation.SetUp(EnemyOf(level));
        StateOf(level).navigation = navigation;
    }

    private static Level AttackThenLose(int ai)
    {
        // The player at (-8,-2) is in sight at the start. After 0.2 s the player jumps to (40,40),
        // out of sight and hearing, and one more second lets the attack notice the loss.
        Level level = Load(ai, -8.0f, -2.0f);
        Run(0.2f);
        MovePlayer(level, 40.0f, 40.0f);
        Run(1.0f);
        return level;
    }

    /// <summary>
    /// In these rows the low nibble tracks the patrol type, and 0x0F falls back to PatrolBase. The
    /// attack type and the state that replaces SearchState are listed per byte as expected values.
    /// </summary>
    [Theory]
    [InlineData(0x00, typeof(PatrolBase), typeof(AttackBase), typeof(SearchState))]
    [InlineData(0x51, typeof(PatrolAdvanced), typeof(AttackOmniscient), typeof(PatrolState))]
    [InlineData(0xA2, typeof(PatrolShy), typeof(AttackBase), typeof(PatrolState))]
    [InlineData(0x33, typeof(PatrolSmell), typeof(AttackBase), typeof(SearchState))]
    [InlineData(0xD4, typeof(PatrolStalking), typeof(AttackOmniscient), typeof(PatrolState))]
    [InlineData(0x25, typeof(PatrolStalkingSanity), typeof(AttackBase), typeof(SearchState))]
    [InlineData(0x16, typeof(PatrolInvisible), typeof(AttackOmniscient), typeof(SearchState))]
    [InlineData(0x87, typeof(PatrolTeleport), typeof(AttackBase), typeof(PatrolState))]
    [InlineData(0x0F, typeof(PatrolBase), typeof(AttackBase), typeof(SearchState))]
    public void ChoosesTheAIFromTheByte(int ai, Type patrol, Type attack, Type afterSearch)
    {
        Level level = Load(ai, 0.0f, 30.0f);
        Engine.Step(Frame);
        Enemy enemy = EnemyOf(level);
        StateMachine stateMachine = level.enemy.GetComponent<StateMachine>();

        Assert.IsType<PatrolState>(stateMachine.activeState);
        Assert.IsType(patrol, stateMachine.activeState.navigation);
        // The enemy's private currentState string is read by reflection, and it must name the
        // patrol state.
        Assert.Equal("PatrolState", typeof(Enemy).GetField("currentState", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(enemy));
        // Low nibbles 4 to 6 give a volume of 0.1 and all others give 1.0. For example, 0xD4 gives
        // 0.1, while 0x87 and 0x0F give 1.0.
        Assert.Equal((ai & 0x0F) >= 4 && (ai & 0x0F) <= 6 ? 0.1f : 1.0f, enemy.volume);
        stateMachine.ChangeState(new AttackState());
        Assert.IsType(attack, stateMachine.activeState.navigation);
        // Some bytes make the machine install PatrolState when asked for SearchState, and that is
        // what afterSearch records.
        stateMachine.ChangeState(new SearchState());
        Assert.IsType(afterSearch, stateMachine.activeState);
    }

    [Fact]
    public void PatrolWalksTheWaypointsInOrderAndAttacksOnSight()
    {
        Level level = Load(0x00, 0.0f, 4.0f);
        // 1.9 s is 114 frames, which is enough to reach x = -8. Five more seconds reach waypoint
        // 1, and five after that bring the player at (0,4) into sight.
        Run(1.9f);
        Assert.Equal(-8.0f, level.enemy.transform.position.x);
        Run(5.0f);
        Assert.True(Vector3.Distance(level.path.waypoints[1].position, level.enemy.transform.position) < 0.01f);
        Assert.IsType<PatrolState>(StateOf(level));
        Run(5.0f);
        Assert.IsType<AttackState>(StateOf(level));
    }

    [Fact]
    public void AdvancedPatrolCirclesTheNodeNearestThePlayerAndClosesIn()
    {
        Level level = Load(0x01, -8.0f, 14.0f);
        // With a sight distance of zero, only the advanced patrol's movement toward the player's
        // node can bring contact. The 120 s run then expects damage to the player.
        EnemyOf(level).sightDistance = 0.0f;
        Run(3.0f);
        Assert.Equal(-8.0f, level.enemy.transform.position.x);
        Assert.True(level.enemy.transform.position.z > 0.0f);
        Run(120.0f);
        Assert.True(level.player.GetComponent<PlayerMotor>().health < 100.0f);
    }

    [Fact]
    public void ShyPatrolHoldsBackWhileWatched()
    {
        // At the start the camera is expected to face the enemy, so the shy patrol holds back
        // until LookAway and a single frame let it attack.
        Level level = Load(0x02, -8.0f, -2.0f);
        Run(1.0f);
        Assert.IsType<PatrolState>(StateOf(level));
        LookAway(level);
        Engine.Step(Frame);
        Assert.IsType<AttackState>(StateOf(level));
    }

    [Fact]
    public void SmellingPatrolAttacksAPlayerBehindIt()
    {
        // The player at z = -12 is behind the enemy, so the attack must come from smell, and the
        // last known position records that z.
        Level level = Load(0x03, -8.0f, -12.0f);
        Engine.Step(Frame);
        Assert.IsType<AttackState>(StateOf(level));
        Assert.Equal(-12.0f, EnemyOf(level).LastKnownPos.z);
    }

    [Fact]
    public void StalkerWatchesFleesWhenLookedAtAndAttacksAfterTheTimeSeen()
    {
        Level level = Load(0x04, -8.0f, -2.0f);
        Enemy enemy = EnemyOf(level);
        // While watched, the stalker is expected to sprint away, ending more than 7 units off
        // within 0.5 s.
        Run(0.5f);
        Assert.Equal(enemy.sprintSpeed, enemy.Agent.speed);
        Assert.True(enemy.DistanceFromPlayer > 7.0f);

        level = Load(0x04, -8.0f, -2.0f);
        enemy = EnemyOf(level);
        LookAway(level);
        Run(1.0f);
        Assert.True(enemy.Agent.isStopped);
        Assert.IsType<PatrolState>(StateOf(level));
        // 1 s plus 9.1 s is about 10 s unseen-watching time before it attacks. After a further 0.3
        // s it has advanced past z = -7 toward the player.
        Run(9.1f);
        Assert.IsType<AttackState>(StateOf(level));
        Run(0.3f);
        Assert.True(level.enemy.transform.position.z > -7.0f);
    }

    [Fact]
    public void SanityStalkerDrainsSanityAndAttacksUnderItsThreshold()
    {
        Level level = Load(0x05, -8.0f, -2.0f);
        PlayerMotor motor = level.player.GetComponent<PlayerMotor>();
        LookAway(level);
        Run(1.0f);
        Assert.True(motor.sanity < 100.0f);
        Assert.IsType<PatrolState>(StateOf(level));
        Run(17.0f);
        Assert.IsType<AttackState>(StateOf(level));

        // At z = -8.8 the sanity stalker touches the player, which costs sanity but leaves health
        // at 100. The plain enemy's touch instead drops health to 0.
        level = Load(0x05, -8.0f, -8.8f);
        motor = level.player.GetComponent<PlayerMotor>();
        Engine.Step(Frame);
        Assert.True(motor.sanity <= 99.0f);
        Assert.Equal(100.0f, motor.health);
    }

    [Fact]
    public void InvisibleStalkerShowsWhenUnseenAndHidesInFlight()
    {
        Level level = Load(0x06, -8.0f, -2.0f);
        Enemy enemy = EnemyOf(level);
        Run(1.0f);
        // While the player looks at it, the invisible stalker is hidden and standing still.
        Assert.False(enemy.mesh.enabled);
        Assert.True(enemy.Agent.isStopped);
        LookAway(level);
        Engine.Step(Frame);
        Assert.True(enemy.mesh.enabled);
        // Looking back at the visible enemy makes it sprint. It hides again within 0.6 s and walks
        // again after 10 s.
        level.cam.transform.LookAt(level.enemy.transform.position);
        Engine.Step(Frame);
        Assert.Equal(enemy.sprintSpeed, enemy.Agent.speed);
        Run(0.6f);
        Assert.False(enemy.mesh.enabled);
        Run(10.0f);
        Assert.Equal(enemy.walkSpeed, enemy.Agent.speed);

        level = Load(0x06, -8.0f, -2.0f);
        // Left unwatched for 20 s, it attacks and stays visible.
        Run(20.0f);
        Assert.IsType<AttackState>(StateOf(level));
        Assert.True(EnemyOf(level).mesh.enabled);
    }

    [Fact]
    public void TeleporterLandsNearAFarPlayerAndHeadsForThem()
    {
        Level level = Load(0x07, 100.0f, 100.0f);
        Enemy enemy = EnemyOf(level);
        Engine.Step(Frame);
        Vector3 offset = level.enemy.transform.position - level.player.transform.position;
        // Against a player at (100,100), one frame places the enemy 3 units above the player and
        // 35 to 40 units away across the ground. It then closes 3 to 3.6 units in one second.
        Assert.Equal(3.0f, offset.y, 3);
        Assert.InRange(new Vector3(offset.x, 0.0f, offset.z).magnitude, 35.0f, 40.0f);
        float landed = enemy.DistanceFromPlayer;
        Run(1.0f);
        Assert.InRange(landed - enemy.DistanceFromPlayer, 3.0f, 3.6f);
    }

    [Fact]
    public void AttackScreamsSprintsAtThePlayerAndSearchesOnceLost()
    {
        Level level = Load(0x00, -8.0f, -2.0f);
        Enemy enemy = EnemyOf(level);
        Engine.Step(Frame);
        Assert.IsType<AttackState>(StateOf(level));
        // Exactly one voice clip plays on entering the attack, and it is either the attack sound
        // or one of the first two screams.
        Assert.Single(enemy.EnemyVoice.played);
        Assert.Contains(enemy.EnemyVoice.played[0].clip, new[] { enemy.attackSound, enemy.screams[0], enemy.screams[1] });
        Run(0.2f);
        // With a precision of 0, the z value only has to round to -6 after 12 frames of sprinting.
        Assert.Equal(-6.0f, level.enemy.transform.position.z, 0);
        MovePlayer(level, 40.0f, 40.0f);
        Run(1.0f);
        Assert.IsType<SearchState>(StateOf(level));
    }

    [Fact]
    public void OmniscientAttackNeverLosesTrack()
    {
        Level level = AttackThenLose(0x10);
        Enemy enemy = EnemyOf(level);
        float distance = enemy.DistanceFromPlayer;
        Run(1.0f);
        Assert.IsType<AttackState>(StateOf(level));
        // The omniscient attack keeps chasing after the player jumps away, closing 9 to 10.1 units
        // in one second, and never turns to search.
        Assert.InRange(distance - enemy.DistanceFromPlayer, 9.0f, 10.1f);
    }

    [Fact]
    public void SearchAttacksOnSightAndPatrolsAfterTenSeconds()
    {
        Level level = AttackThenLose(0x00);
        // The search lasts about ten seconds, and 10.5 s gives it a margin before patrol resumes.
        Run(10.5f);
        Assert.IsType<PatrolState>(StateOf(level));

        level = AttackThenLose(0x00);
        // Placing the player 5 units straight ahead of the enemy's facing puts them in sight, so
        // the search turns into an attack in one frame.
        Vector3 ahead = level.enemy.transform.position + level.enemy.transform.forward * 5.0f;
        MovePlayer(level, ahead.x, ahead.z);
        Engine.Step(Frame);
        Assert.IsType<AttackState>(StateOf(level));

        // For 0xC0, losing the player leads straight back to patrol at walking speed.
        level = AttackThenLose(0xC0);
        Assert.IsType<PatrolState>(StateOf(level));
        Assert.Equal(EnemyOf(level).walkSpeed, EnemyOf(level).Agent.speed);
    }

    [Fact]
    public void HeardPlayerSprintsThereThenWalksButStalkersIgnoreItWhileWatching()
    {
        Level level = Load(0x00, -8.0f, -11.0f);
        Enemy enemy = EnemyOf(level);
        // With sight off, the player at z = -11 can only be heard. That gives a sprint on the
        // first frame and walking again after 0.3 s.
        enemy.sightDistance = 0.0f;
        Engine.Step(Frame);
        Assert.Equal(enemy.sprintSpeed, enemy.Agent.speed);
        Run(0.3f);
        Assert.Equal(enemy.walkSpeed, enemy.Agent.speed);

        level = Load(0x04, -8.0f, -5.0f);
        enemy = EnemyOf(level);
        // A watched stalker stays stopped and does not run, even though the player at z = -5 is
        // within hearing.
        LookAway(level);
        Run(0.5f);
        Assert.True(enemy.Agent.isStopped);
        Assert.False(enemy.animator.GetBool("isRunning"));
    }

    [Fact]
    public void TouchDeals100DamageStopsAndFacesThePlayer()
    {
        // At z = -8.8 the touch happens on the first frame. It takes health from 100 to 0, stops
        // the agent and turns the enemy to face -z toward the player.
        Level level = Load(0x00, -8.0f, -8.8f);
        EnemyOf(level).sightDistance = 0.0f;
        Engine.Step(Frame);
        Assert.Equal(0.0f, level.player.GetComponent<PlayerMotor>().health);
        Assert.True(EnemyOf(level).Agent.isStopped);
        Assert.Equal(-1.0f, level.enemy.transform.forward.z, 3);
    }

    [Fact]
    public void FootstepsFollowPaceAndVolume()
    {
        Level level = Load(0x00, 0.0f, 40.0f);
        Run(1.8f);
        // 1.8 s gives two steps at volume 0.4 for a volume-1.0 enemy. The stalker's 0.1 volume
        // gives 0.04, and near the player at z = 1.9 a single step is 0.75.
        Assert.Equal(new[] { 0.4, 0.4 }, EnemyOf(level).EnemyStep.played.ConvertAll(step => Math.Round(step.volume, 3)));

        level = Load(0x04, 0.0f, 40.0f);
        Run(1.8f);
        Assert.Equal(new[] { 0.04, 0.04 }, EnemyOf(level).EnemyStep.played.ConvertAll(step => Math.Round(step.volume, 3)));

        level = Load(0x00, -8.0f, 1.9f);
        Run(0.5f);
        Assert.Equal(new[] { 0.75 }, EnemyOf(level).EnemyStep.played.ConvertAll(step => Math.Round(step.volume, 3)));

        level = Load(0x04, -8.0f, -2.0f);
        LookAway(level);
        Run(2.0f);
        // A stalker that stands still while watched makes no steps at all.
        Assert.Empty(EnemyOf(level).EnemyStep.played);
    }

    [Fact]
    public void SightNeedsDistanceAngleAndAClearRayBothWays()
    {
        Level level = Load(0x00, -8.0f, -2.0f);
        Enemy enemy = EnemyOf(level);
        Engine.Step(Frame);
        Assert.True(enemy.CanSeePlayer());
        Assert.True(enemy.SeenByPlayer());

        GameObject wall = new GameObject("Wall");
        // A collider of radius 1 at z = -5 between them blocks both rays. The wall is then
        // deactivated so that the later checks test only angle and distance.
        wall.transform.position = new Vector3(-8.0f, 0.5f, -5.0f);
        wall.AddComponent<Collider>().radius = 1.0f;
        Assert.False(enemy.CanSeePlayer());
        Assert.False(enemy.SeenByPlayer());
        wall.SetActive(false);

        level.enemy.transform.LookAt(new Vector3(-8.0f, 0.0f, -20.0f));
        Assert.False(enemy.CanSeePlayer());
        LookAway(level);
        Assert.False(enemy.SeenByPlayer());
        level.enemy.transform.LookAt(level.player.transform.position);
        // Moving the player to z = 2.5 covers the distance limit, after the angle cases above.
        MovePlayer(level, -8.0f, 2.5f);
        Assert.False(enemy.CanSeePlayer());
    }

    [Fact]
    public void NearestNodeIsTheClosestWaypointWithinTenUnits()
    {
        Level level = Load(0x00, 0.0f, 0.0f);
        Transform target = new GameObject("Target").transform;
        target.position = new Vector3(6.0f, 0.0f, -7.0f);
        // (6,0,-7) is nearest waypoint 1. At the origin no waypoint is within ten units, so the
        // target itself is returned.
        Assert.Same(level.path.waypoints[1], level.path.FindClosestNode(target));
        target.position = new Vector3(0.0f, 0.0f, 0.0f);
        Assert.Same(target, level.path.FindClosestNode(target));
    }

    [Fact]
    public void LampCutsForAboutHalfASecondThenRestoresMaxIntensity()
    {
        Level level = Load(0x00, 0.0f, 30.0f);
        int cuts = 0;
        int dark = 0;
        // 1200 frames is 20 s. A cut is counted on the first dark frame of each run.
        for (int frame = 0; frame < 1200; frame++)
        {
            Engine.Step(Frame);
            if (level.lamp.intensity == 0.0f)
            {
                cuts += dark == 0 ? 1 : 0;
                dark++;
                continue;
            }
            Assert.Equal(2.0f, level.lamp.intensity);
            // Each finished dark run must last 31 frames, give or take one, which is about 0.52 s.
            // Between cuts the intensity must be exactly 2. A run still dark when the loop ends is
            // not checked.
            Assert.True(dark == 0 || Math.Abs(dark - 31) <= 1, $"dark for {dark} frames");
            dark = 0;
        }
        Assert.True(cuts > 0);
    }

    [Fact]
    public void DebugLightHidesWhenPlayStarts()
    {
        Level level = Load(0x00, 0.0f, 30.0f);
        Engine.Step(Frame);
        Assert.False(level.debugLight.activeSelf);
    }

    /// <summary>
    /// These four navigation types are each swapped into a stalker level by the two theories below.
    /// </summary>
    public static readonly TheoryData<Type> Stalkers = new TheoryData<Type>
    {
        typeof(PatrolStalking), typeof(DEPRICATEDPatrolStalking), typeof(DEPRICATEDPatrolStalkingSanity),
        typeof(DEPRICATEDPatrolInvisible),
    };

    [Theory]
    [MemberData(nameof(Stalkers))]
    public void StalkerThatLosesSightWalksToWhereItLastSawThePlayer(Type criteria)
    {
        Level level = Load(0x04, -8.0f, -2.0f);
        Enemy enemy = EnemyOf(level);
        LookAway(level);
        Stalker(level, criteria);
        Run(1.0f);
        Assert.True(enemy.Agent.isStopped);
        // At z = 20 the player is out of sight. The stalker must move again and stay between z =
        // -5 and -2, which is toward where the player was last seen at z = -2.
        MovePlayer(level, -8.0f, 20.0f);
        Run(1.0f);
        Assert.False(enemy.Agent.isStopped);
        Assert.InRange(level.enemy.transform.position.z, -5.0f, -2.0f);
    }

    [Theory]
    [MemberData(nameof(Stalkers))]
    public void StalkerNearThePlayerMovesInAfterFiveChecks(Type criteria)
    {
        Level level = Load(0x04, -8.0f, 14.0f);
        EnemyOf(level).sightDistance = 0.0f;
        Stalker(level, criteria);
        // With sight off, the stalker is expected to wait at waypoint 3 for 5.5 s and then leave
        // it within the next 2 s.
        Run(5.5f);
        Assert.True(Vector3.Distance(level.path.waypoints[3].position, level.enemy.transform.position) < 0.01f);
        Run(2.0f);
        Assert.True(Vector3.Distance(level.path.waypoints[3].position, level.enemy.transform.position) > 0.1f);
    }
}
