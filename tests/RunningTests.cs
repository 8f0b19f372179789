// Running to the ball on a hole from the Launcher's scene table: the run after the drive, stick and keys, jumps,
// water, the mushroom, the fight on the way back to golf, the pickups' power-ups; then the rules they rest on.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RunningTests
{
    // A hole from the main menu; the full-power debug drive (H) lands on hole 1's fairway, 2 s later the run starts.
    static GamePlayer Play(int hole = 1, bool drive = true)
    {
        Game.StartReturningPlayer();
        Game.Hole(hole, 3);
        if (drive)
        {
            Game.Key(KeyCode.H);
            Host.Run(8);
        }
        return GamePlayerManager.LocalPlayer;
    }

    static void Hold(KeyCode key, float seconds)
    {
        Host.SetKey(key, true);
        Host.Run(seconds);
        Host.SetKey(key, false);
    }

    // Hole 2 with the ball put past the water, then running from the tee (the debug key R).
    static RunningBehavior RunOnHole2(GamePlayer player)
    {
        var ball = player.Ball;
        ball.currentTerrain = Game.All<GolfTerrain>().First(t => t.terrainType == GolfTerrain.TerrainType.FAIRWAY);
        ball.SetLocation(new Vector3(0, 0.7f, 520));
        Game.Key(KeyCode.R);
        return player.RunningBehavior;
    }

    [Fact]
    public void RunStartsAtTheTeeAfterTheDriveAndTheStickOrKeysMoveIt()
    {
        var player = Play();
        var run = player.RunningBehavior;
        Assert.Equal(NinjaGameMode.Running, player.GameMode);
        Assert.True(player.Ball.transform.position.z > 1000);
        Assert.Equal(0f, run.transform.position.z);
        Program.Run("mouse down 200 300");
        Program.Run("mouse move 200 400");
        Host.Run(0.5f);
        Program.Run("mouse up 200 400");
        var z = run.transform.position.z;
        Assert.InRange(z, 60f, 100f);
        Host.Run(0.5f);
        Assert.Equal(z, run.transform.position.z);
        Hold(KeyCode.W, 0.5f);
        Assert.InRange(run.transform.position.z - z, 60f, 100f);
    }

    [Fact]
    public void JumpThenDoubleJumpGoesHigher()
    {
        var run = Play().RunningBehavior;
        float Apex(bool twice)
        {
            Game.Key(KeyCode.Space);
            float top = 0;
            for (int i = 0; i < 90 && run.IsJumping(); i++, Host.Frame())
            {
                if (twice && i == 8)
                    Game.Key(KeyCode.Space);
                top = System.Math.Max(top, run.transform.position.y);
            }
            return top;
        }
        var single = Apex(false);
        Assert.InRange(single, 10f, 25f);
        Assert.False(run.IsJumping());
        Assert.True(Apex(true) > single + 8);
    }

    [Fact]
    public void WaterKillsTheRunnerForAStrokeAndBackToGolfAtTheBall()
    {
        var player = Play(2, false);
        var run = RunOnHole2(player);
        Hold(KeyCode.W, 1.5f);
        Assert.True(run.IsDead());
        Assert.InRange(run.transform.position.z, 190f, 220f);
        Assert.Equal(1, player.GameStats.Strokes);
        Host.Run(1);
        Assert.Equal(NinjaGameMode.Golf, player.GameMode);
        Assert.True(player.GolfNinja.gameObject.activeInHierarchy);
        Assert.Equal(520f, player.GolfNinja.parent.transform.position.z, 0);
    }

    [Fact]
    public void MushroomLaunchesTheRunner()
    {
        var run = RunOnHole2(Play(2, false));
        Host.Frame();
        run.transform.position = new Vector3(90, 20, 620);
        Host.Run(0.8f);
        Assert.True(run.IsJumping());
        Assert.True(run.transform.position.y > 40);
    }

    [Fact]
    public void RaftCarriesTheRunnerOverTheWater()
    {
        var run = RunOnHole2(Play(2, false));
        Host.Frame();
        var raft = GameObject.Find("Raft").transform;
        run.transform.position = new Vector3(raft.position.x, 0.6f, raft.position.z);   // on its top
        var z = raft.position.z;
        Host.Run(0.5f);
        Assert.InRange(raft.position.z - z, 15f, 25f);
        Assert.Equal(raft.position.z, run.transform.position.z, 0);
        Assert.False(run.IsDead());
    }

    // Run for the ball (keys); whoever comes hits first, then gets the attack button's combo; on to the ball.
    [Fact]
    public void RunToTheBallFightingTheEnemiesThenBackToGolfAtTheBall()
    {
        var player = Play();
        var run = player.RunningBehavior;
        var ball = player.Ball.transform.position;
        bool aggro = false, hurt = false;
        string Arrow() => Game.Find<ArrowToBallController>().GetComponentInChildren<MeshRenderer>().material.name;
        Assert.Equal("Arrow_Green_MAT", Arrow());
        for (int i = 0, chased = 0; i < 600 && player.GameMode == NinjaGameMode.Running; i++)
        {
            Host.SetKey(KeyCode.W, run.aggroCount == 0);
            run.SetCameraFacing(ball - run.transform.position);
            aggro |= run.aggroCount > 0;
            chased = run.aggroCount > 0 ? chased + 1 : 0;
            if (chased == 3)   // the pointers to the enemies and the ball stand at the runner, the ball's aims at it; the arrow turns red
            {
                var pointers = player.transform.Cast<Transform>().Where(t => t.name.EndsWith("Pointer(Clone)")).ToList();
                Assert.True(pointers.Count > 1);
                Assert.All(pointers, p => Assert.InRange(Vector3.Distance(p.position, run.transform.position), 0, 8));
                Assert.InRange(Vector3.Angle(player.transform.Find("GolfPointer(Clone)").forward, ball - run.transform.position), 0, 2);
                Assert.Equal("Arrow_MAT", Arrow());
            }
            hurt |= run.currentHealth < run.GetMaxHealth();
            if (run.aggroCount > 0 && hurt && i % 5 == 0)
                Game.Call("RunningBehavior.PlayAttack");
            Host.Frame();
        }
        Host.SetKey(KeyCode.W, false);
        Assert.True(aggro && hurt);
        Assert.Equal(2, player.GameStats.NinjasKilled);
        Assert.All(Game.All<EnemyNinjaBehavior>().Where(e => e.type == EnemyNinjaBehavior.EnemyType.Default), e => Assert.True(e.IsDead()));
        Assert.Equal(NinjaGameMode.Golf, player.GameMode);
        Assert.True((player.GolfNinja.parent.transform.position - ball).magnitude < 1);
    }

    [Fact]
    public void PickupsGiveTheirPowerUpsWithIconAndTimer()
    {
        var player = Play();
        var run = player.RunningBehavior;
        var power = GameObject.FindGameObjectWithTag("MainCanvas").transform.Find("UsePower").gameObject;
        Image Part(string name) => power.transform.SearchHierarchy(name).GetComponent<Image>();
        run.TakeDamage(1, run.transform.position + Vector3.forward);
        Host.Run(1);
        foreach (var (type, icon, timed) in new[] { ("HEAL", "Heal_Icon", false), ("DOUBLECOINS", "DoubleCoins_ICon", true),
            ("INVULNERABLE", "Invulnerable_Icon", true), ("SPEEDBOOST", "Speed_Boost_Icon_Temp", true), ("LUNARLEAPS", "MoonShoes", true) })
        {
            run.transform.position = GameObject.Find(type + "Pickup").transform.position + Vector3.down * 2;
            Host.Run(0.2f);
            Assert.Null(GameObject.Find(type + "Pickup").GetComponent<PickupController>());
            Assert.Equal(icon, Part("Icon").sprite.name);
            Assert.Equal(timed, power.activeSelf && Part("Timer").gameObject.activeSelf);
            if (type == "INVULNERABLE")
            {
                run.TakeDamage(1, run.transform.position + Vector3.forward);
                Assert.Equal(run.GetMaxHealth(), run.currentHealth);
            }
            if (type == "SPEEDBOOST")
            {
                var x = run.transform.position.x;
                Hold(KeyCode.A, 0.25f);
                Assert.InRange(x - run.transform.position.x, 100f, 130f);
            }
            if (type == "LUNARLEAPS")
                Assert.Equal(200f, run.jumpForce);
            Host.Run(5.2f);
            Assert.False(power.activeSelf);
        }
        Assert.Equal(run.GetMaxHealth(), run.currentHealth);
        Assert.Equal(100f, run.jumpForce);
        Assert.Contains("- Lunar Leaps", Program.Screen());
    }

    [Fact]
    public void DamageAndDeath()
    {
        var player = Play();
        var run = player.RunningBehavior;
        run.TakeDamage(run.GetMaxHealth() - 1, run.transform.position + Vector3.forward);
        Assert.Equal(1, run.currentHealth);
        // An enemy's hit that leaves it standing, then the one that kills it
        var enemy = Game.All<EnemyNinjaBehavior>().First(e => e.type == EnemyNinjaBehavior.EnemyType.Default);
        enemy.TakeDamage(Vector3.forward, 30);
        Assert.True(enemy.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Hit"));
        Assert.Contains("]: 30", Program.Screen());
        enemy.TakeDamage(Vector3.forward, 80);
        Assert.True(enemy.IsDead());
        Assert.Equal(1, player.GameStats.NinjasKilled);
        Host.Run(1);
        Assert.False(enemy.gameObject.activeSelf);
        // A gopher's throw reaches the runner 150 away: the last heart
        var gopher = Game.All<EnemyNinjaBehavior>().First(e => e.type == EnemyNinjaBehavior.EnemyType.Gopher);
        run.transform.position = gopher.transform.position + new Vector3(-150, 0, 0);
        Host.Run(2);
        Assert.True(run.IsDead());
        Assert.Equal(2, player.GameStats.Strokes);
    }

    [Fact]
    public void PickupsArePickedWithinReach()
    {
        var run = Play().RunningBehavior;
        var near = GameObject.Find("DOUBLECOINSPickup").GetComponent<PickupController>();
        var far = GameObject.Find("HEALPickup").GetComponent<PickupController>();
        run.transform.position = near.transform.position + new Vector3(0, -2.9f, -11);
        Host.Frame();
        Assert.True(near.pickedUp);
        run.transform.position = far.transform.position + new Vector3(0, -2.9f, -13);
        Host.Frame();
        Assert.False(far.pickedUp);
    }

    [Fact]
    public void EnemiesSpawnWithinTheirDistance()
    {
        var run = Play().RunningBehavior;
        var enemies = Game.All<EnemyNinjaBehavior>();
        EnemyNinjaBehavior Of(EnemyNinjaBehavior.EnemyType type) => enemies.First(e => e.type == type);
        Assert.DoesNotContain(enemies, e => e.IsSpawned());
        run.transform.position = new Vector3(0, 0.1f, 102);
        Host.Frame();
        Assert.True(Of(EnemyNinjaBehavior.EnemyType.Default).IsSpawned());
        Assert.False(Of(EnemyNinjaBehavior.EnemyType.Gopher).IsSpawned());
        Assert.False(Of(EnemyNinjaBehavior.EnemyType.BombGopher).IsSpawned());
        run.transform.position = new Vector3(0, 0.1f, 330);
        Host.Frame();
        Assert.True(Of(EnemyNinjaBehavior.EnemyType.BombGopher).IsSpawned());
    }

    // Enemies that always aggro (distance 0) stay aggroed however far the runner is: a default one and a shield one.
    [Fact]
    public void AlwaysAggroEnemiesStayAggroedFarAway()
    {
        var player = Play(3, false);
        var run = player.RunningBehavior;
        Game.Do("GolfCameraBehaviour.EndAnimatedFlyby", 2.5f);
        player.Ball.SetLocation(new Vector3(0, 0.7f, 520));
        Game.Key(KeyCode.R);
        foreach (var enemy in Game.All<EnemyNinjaBehavior>().Where(e => e.type == EnemyNinjaBehavior.EnemyType.Default || e.type == EnemyNinjaBehavior.EnemyType.Shield))
        {
            enemy.aggroDistance = 0;
            enemy.PoofSpawn();
        }
        Host.Run(0.5f);
        Assert.Equal(2, run.aggroCount);
    }

    // An enemy chasing the runner past the edge of the ground keeps its height.
    [Fact]
    public void EnemyPastTheGroundsEdgeKeepsItsHeight()
    {
        var run = Play().RunningBehavior;
        var enemy = Game.All<EnemyNinjaBehavior>().First(e => e.type == EnemyNinjaBehavior.EnemyType.Default);
        run.transform.position = new Vector3(1450, 100, 300);
        enemy.transform.position = new Vector3(1540, 20, 300);
        enemy.PoofSpawn();
        Host.Run(0.3f);
        Assert.True(enemy.transform.position.x < 1535);
        Assert.Equal(20f, enemy.transform.position.y);
    }

    // A runner off the edge of the ground falls where it is.
    [Fact]
    public void RunnerOffTheGroundFallsWhereItIs()
    {
        var run = Play().RunningBehavior;
        run.transform.position = new Vector3(2000, 30, 500);
        Host.Run(1);
        Assert.Equal(2000f, run.transform.position.x);
        Assert.True(run.transform.position.y < 0);
    }

    // A run starts heading for the nearest enemy ahead where it stands now, not where it spawned.
    [Fact]
    public void RunStartsTowardTheNearestEnemyAheadWhereItIs()
    {
        var player = Play(2, false);
        var run = player.RunningBehavior;
        var enemy = Game.All<EnemyNinjaBehavior>().First(e => e.type == EnemyNinjaBehavior.EnemyType.Default);
        enemy.transform.position = run.transform.position + new Vector3(30, 0, 60);
        RunOnHole2(player);
        Host.Frame();
        Assert.InRange(Vector3.Angle(run.transform.forward, enemy.transform.position - run.transform.position), 0, 2);
    }
}
