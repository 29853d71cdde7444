/*
 * Exercises boss spawning, boss health and the three boss controllers in levels made by
 * Level.Build, driving time with Scene.Play and the player with held keys. Spawned bosses are
 * found by their "(Clone)" names, so renaming or destroying an instance is how a test checks
 * whether a spawner will spawn again. Counts from Shots show which attack is active in each phase,
 * and the log captured by GameTest confirms hits, warnings and triggers.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class BossTests : GameTest
{
    [Fact]
    public void SpawnerSpawnsOneBossAtATimeOnStartAfterItsDelayAndWarnsWithoutAPrefab()
    {
        BossSpawner spawner = Level.Build("final").bossSpawner;
        var onStart = new GameObject("Delayed").AddComponent<BossSpawner>();
        onStart.bossPrefab = Scene.Prefab("Minion");
        onStart.spawnOnStart = true;
        onStart.spawnDelay = 0.5f;
        onStart.spawnPoint = new Vector3(3f, -2f, 0f);
        new GameObject("Empty").AddComponent<BossSpawner>();
        Scene.Play(1);
        // The final spawner places its boss at (0, 7, 0). Renaming the first instance lets the
        // next Find show that a second SpawnNow adds nothing while a boss is alive.
        spawner.SpawnNow();
        GameObject first = GameObject.Find("FinalBoss(Clone)");
        Assert.Equal(new Vector3(0f, 7f, 0f), first.transform.position);
        first.name = "First";
        spawner.SpawnNow();
        Assert.Null(GameObject.Find("FinalBoss(Clone)"));
        Object.Destroy(first);
        // Unity's Destroy takes effect at the end of the frame, so one frame must pass before the
        // spawner sees no boss and spawns again.
        Scene.Play(1);
        spawner.SpawnNow();
        Assert.NotNull(GameObject.Find("FinalBoss(Clone)"));

        // The 0.5 s spawn delay is 30 frames. By this point 29 frames have run, so the minion is
        // still absent, and two more frames bring it in at its set spawn point.
        Scene.Play(27);
        Assert.Null(GameObject.Find("Minion(Clone)"));
        Scene.Play(2);
        Assert.Equal(new Vector3(3f, -2f, 0f), GameObject.Find("Minion(Clone)").transform.position);

        // A spawner with no prefab only logs a warning and spawns nothing.
        GameObject.Find("Empty").GetComponent<BossSpawner>().SpawnNow();
        Assert.Contains("Warning: BossSpawner: bossPrefab is null", log.ToString());
    }

    [Fact]
    public void HealthTakesDamageDownToZeroDyingOnceAndHealsUpToMax()
    {
        var health = new GameObject("Boss").AddComponent<BossHealth>();
        Scene.Play(1);
        int deaths = 0;
        health.OnDeath += () => deaths++;
        // Negative damage is ignored rather than healing. Then 30 damage leaves 70 of 100, a
        // HealthPercent of 0.7, and healing 50 stops at the maximum of 100.
        health.TakeDamage(-5);
        Assert.Equal(100, health.currentHealth);
        health.TakeDamage(30);
        Assert.Equal(0.7f, health.HealthPercent, 3);
        health.Heal(50);
        Assert.Equal(100, health.currentHealth);
        // The 150 overshoot clamps health at 0 and fires OnDeath. The further 10 damage on a dead
        // boss neither goes below 0 nor fires OnDeath again.
        health.TakeDamage(150);
        health.TakeDamage(10);
        Assert.Equal(0, health.currentHealth);
        Assert.Equal(1, deaths);
    }

    [Fact]
    public void ControllerChasesAndSwitchesPhasesAtThresholdsUntilDeath()
    {
        Player player = Level.Build("final");
        Scene.Play(1);
        player.bossSpawner.SpawnNow();
        GameObject boss = GameObject.Find("FinalBoss(Clone)");
        var health = boss.GetComponent<BossHealth>();
        // In the first 30 frames the boss moves from its spawn height of 7 down to 6. It then
        // flips its sprite for a player on its right and unflips it for one on its left.
        Scene.Play(30);
        Assert.Equal(6f, boss.transform.position.y, 2);
        player.transform.position = new Vector3(6f, 6f, 0f);
        Scene.Play(1);
        Assert.True(boss.GetComponent<SpriteRenderer>().flipX);
        player.transform.position = new Vector3(-20f, 6f, 0f);
        Scene.Play(1);
        Assert.False(boss.GetComponent<SpriteRenderer>().flipX);

        // The volley's first use comes 30% of its 2 s cooldown, 36 frames, after the boss spawned.
        Scene.Play(3);
        Assert.Equal(0, Shots<ProjectileVolley>());
        Scene.Play(1);
        Assert.Equal(1, Shots<ProjectileVolley>());
        // Half health switches the phase. The single volley projectile stays the only one for 34
        // frames, and the first beam appears within 3 more.
        health.TakeDamage(50);
        Scene.Play(34);
        Assert.Equal(1, Shots<ProjectileVolley>());
        Assert.Equal(0, Shots<BeamsAttack>());
        Scene.Play(3);
        Assert.Equal(1, Shots<BeamsAttack>());
        Assert.Equal(1, Shots<ProjectileVolley>());

        // The second 50 damage brings health to 0, and the boss object is gone one frame later.
        health.TakeDamage(50);
        Scene.Play(1);
        Assert.Null(GameObject.Find("FinalBoss(Clone)"));
    }

    [Fact]
    public void PaprikaFindsThePlayerAndWithoutPhasesUsesAllItsAttacksAndHandsThemItsTargets()
    {
        Player player = Level.Build("paprika");
        Scene.Play(1);
        player.bossSpawnerPaprika.SpawnNow();
        Scene.Play(40);
        Assert.Equal(1, Shots<BeamsAttack>());

        player = Level.Build("paprika");
        GameObject prefab = player.bossSpawnerPaprika.bossPrefab;
        // With an empty phases array, the controller builds one phase from every BossAttack on the
        // boss, as checked below. The added beams attack keeps its preset decoy player, while the
        // prefab's own beams attack gets the level's player. The added volley's muzzle is cloned
        // under the spawned boss and becomes its spawn point, while the prefab's own volley ends
        // up with the boss's transform.
        prefab.GetComponent<bossControllerPaprika>().phases = new bossControllerPaprika.BossPhase[0];
        var muzzle = new GameObject("Muzzle");
        muzzle.transform.SetParent(prefab.transform);
        var decoy = Scene.Prefab("Decoy").AddComponent<Player>();
        var aimed = prefab.AddComponent<ProjectileVolley>();
        var aimedBeams = prefab.AddComponent<BeamsAttack>();
        aimedBeams.player = decoy;
        // The added beams attack needs a beam prefab to fire, so it borrows the existing one.
        aimedBeams.beamPrefab = prefab.GetComponent<BeamsAttack>().beamPrefab;
        aimed.spawnPoint = muzzle.transform;
        Scene.Play(1);
        player.bossSpawnerPaprika.SpawnNow();
        GameObject boss = GameObject.Find("Paprika(Clone)");
        Scene.Play(1);

        BossAttack[] attacks = boss.components.OfType<BossAttack>().ToArray();
        Assert.Equal(attacks, Assert.Single(boss.GetComponent<bossControllerPaprika>().phases).attacks);
        Transform ownMuzzle = boss.transform.children[0];
        var beams = attacks.OfType<BeamsAttack>().ToArray();
        var volleys = attacks.OfType<ProjectileVolley>().ToArray();
        Assert.Same(player, beams[0].player);
        Assert.Same(decoy, beams[1].player);
        Assert.Same(boss.transform, volleys[0].spawnPoint);
        Assert.Same(ownMuzzle, volleys[1].spawnPoint);
        Scene.Play(40);
        // The default phase starts at spawn, with no hit first; each beams attack has fired its first beam.
        Assert.Equal(2, Shots<BeamsAttack>());

        // 100 damage kills Paprika at once, and its object is gone after one frame.
        boss.GetComponent<BossHealth>().TakeDamage(100);
        Scene.Play(1);
        Assert.Null(GameObject.Find("Paprika(Clone)"));
    }

    [Fact]
    public void RajceRollsToWhereThePlayerWasAndBackThenWaits()
    {
        Player player = Level.Build("rajce");
        GameObject boss = GameObject.Find("Rajce_Boss");
        var home = new Vector3(-29f, 23f, 0f);
        Scene.Play(1);
        player.transform.position = new Vector3(3f, -4f, 0f);
        var path = new List<(Vector3 position, Quaternion rotation)>();
        for (int i = 0; i < 360; i++)
        {
            Scene.Play(1);
            path.Add((boss.transform.position, boss.transform.rotation));
        }
        // arrive is the first frame at the player's spot and depart is the last frame at home
        // before it. back is the first return home, and leave is the next frame the boss moves
        // off. The ranges allow a frame or two of slack around a 1 s roll out, about 0.35 s back,
        // and a 1.5 s wait at home.
        int arrive = path.FindIndex(p => Vector3.Distance(p.position, player.transform.position) < 1e-3f);
        int depart = path.FindLastIndex(arrive, p => Vector3.Distance(p.position, home) < 1e-3f);
        int back = path.FindIndex(arrive, p => Vector3.Distance(p.position, home) < 1e-3f);
        int leave = path.FindIndex(back, p => Vector3.Distance(p.position, home) > 1e-3f);
        Assert.InRange(arrive - depart, 59, 62);
        // A nonzero rotation z between departure and arrival shows that the boss turns while it
        // rolls.
        Assert.Contains(path.Skip(depart + 1).Take(arrive - depart - 1), p => p.rotation.z != 0f);
        // The logs confirm that the roll cost the player 15 and that contact with the sword left
        // the boss at 90.
        Assert.Contains("Boss roll hit player for 15 damage.", log.ToString());
        Assert.Contains("Collision detected with Sword boss health: 90", log.ToString());
        Assert.InRange(back - arrive, 20, 23);
        Assert.InRange(leave - back, 89, 92);
    }

    [Fact]
    public void TheGateCompletesTheLevelOnlyOnceTheSwordHasBeatenRajce()
    {
        Level.Build("rajce");
        var rajce = GameObject.Find("Rajce_Boss").GetComponent<BossControllerRajce>();
        // Two seconds of walking right reach the gate, whose trigger fires but does not complete
        // the level while Rajce is unbeaten.
        Hold(120, KeyCode.D);
        Assert.Contains("Player: Trigger entered by Gate", log.ToString());
        Assert.DoesNotContain("level complete", log.ToString());

        // Plays up to 40 seconds, one second at a time, until bossBeaten is set. The sword log
        // reaching 0 and the hidden sprite mark the defeat, after which leaving and re-entering
        // the gate completes the level.
        for (int i = 0; i < 40 && !rajce.bossBeaten; i++) Scene.Play(60);
        Assert.Contains("Collision detected with Sword boss health: 0", log.ToString());
        Assert.False(rajce.spriteRenderer.enabled);
        Hold(60, KeyCode.A);
        Hold(60, KeyCode.D);
        Assert.Contains("Player reached the gate, level complete!", log.ToString());
    }

    [Fact]
    public void TheBossRoomDoorSpawnsTheBossOnceAndOnlyForThePlayer()
    {
        Level.Build("final");
        // The crate enters the boss room trigger, which logs it but spawns nothing. Only the
        // player walking left spawns the final boss, and once that boss is destroyed, walking out
        // and back in does not spawn another.
        Place(new GameObject("Crate"), -10f, 0f);
        Scene.Play(1);
        Assert.Contains("BossRoomTrigger: Trigger entered by Crate", log.ToString());
        Assert.Null(GameObject.Find("FinalBoss(Clone)"));

        Hold(120, KeyCode.A);
        Assert.NotNull(GameObject.Find("FinalBoss(Clone)"));
        Object.Destroy(GameObject.Find("FinalBoss(Clone)"));
        Hold(60, KeyCode.D);
        Hold(60, KeyCode.A);
        Assert.Null(GameObject.Find("FinalBoss(Clone)"));
    }
}
