/*
 * Drives the player with held keys and clicks in levels made by Level.Build, then checks movement,
 * rolls, the sword, getting hit, boss zones, spawner lookup and the camera. At 60 frames a second,
 * one second of walking moves the player playerSpeed units, which is how distances are checked.
 * Hit and trigger outcomes are read from the log GameTest captures, and sprite colour shows the
 * red damage flash.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
    [Fact]
    public void WalksAtPlayerSpeedFacingTheMoveAndSteppingTheWalkSprites()
    {
        Player player = Level.Build("final");
        var sprite = player.GetComponent<SpriteRenderer>();
        var seen = new HashSet<Sprite>();
        Input.Hold(KeyCode.D);
        for (int i = 0; i < 60; i++)
        {
            Scene.Play(1);
            seen.Add(sprite.sprite);
        }
        Input.Release(KeyCode.D);
        // After 60 frames of D, x equals playerSpeed, so speed is in units per second. Walking
        // right sets flipX, and four distinct walk sprites appear.
        Assert.Equal(player.playerSpeed, player.transform.position.x, 3);
        Assert.True(sprite.flipX);
        Assert.Equal(4, seen.Count);

        // Releasing the key stops movement and returns the sprite to the first one.
        Scene.Play(10);
        Assert.Equal(player.playerSpeed, player.transform.position.x, 3);
        Assert.Same(player.sprites[0], sprite.sprite);

        // Measured from (5, 0, 0), where the test takes the first walk to have stopped, one second
        // of W+A covers exactly playerSpeed, so diagonal input is no faster than straight. Moving
        // left clears flipX.
        Hold(60, KeyCode.W, KeyCode.A);
        Assert.Equal(player.playerSpeed, Vector3.Distance(new Vector3(5f, 0f, 0f), player.transform.position), 3);
        Assert.False(sprite.flipX);
    }

    [Fact]
    public void RollsInTheHeldOrLastDirectionInvulnerableThenCoolsDown()
    {
        Player player = Level.Build("final");
        Scene.Play(1);
        // Q with W held starts an upward roll. A projectile_attack object placed on the player 4
        // frames in is ignored because the roll makes the player invulnerable, and no life is
        // lost. By 13 frames the roll ends exactly rollDistance higher.
        Hold(1, KeyCode.W, KeyCode.Q);
        Vector3 start = player.transform.position;
        Scene.Play(4);
        Place(new GameObject("projectile_attack"), player.transform.position.x, player.transform.position.y);
        Scene.Play(8);
        Assert.Equal(start.y + player.rollDistance, player.transform.position.y, 3);
        Assert.Contains("Player is invulnerable and ignored the hit.", log.ToString());
        Assert.DoesNotContain("Lives remaining", log.ToString());

        // Q right after a roll moves nothing for 20 frames, because the roll is still cooling
        // down.
        Hold(1, KeyCode.Q);
        Scene.Play(20);
        Assert.Equal(start.y + player.rollDistance, player.transform.position.y, 3);

        // After another second, Q with no direction held rolls in the last direction, up again,
        // and x stays 0.
        Scene.Play(60);
        Hold(1, KeyCode.Q);
        Scene.Play(12);
        Assert.Equal(start.y + 2 * player.rollDistance, player.transform.position.y, 3);
        Assert.Equal(0f, player.transform.position.x, 3);
    }

    [Fact]
    public void ClickSwingsTheSwordTowardThePointAndHurtsTheBoss()
    {
        Player player = Level.Build("final");
        Transform sword = player.swordTransform;
        var swordSprite = sword.GetComponent<SpriteRenderer>();
        player.bossSpawner.SpawnNow();
        Scene.Play(1);
        Assert.False(swordSprite.enabled);
        GameObject boss = GameObject.Find("FinalBoss(Clone)");
        boss.transform.position = new Vector3(0f, 1.6f, 0f);

        // The click at (600, 600) places the sword 0.75 above the player, toward the boss set at y
        // 1.6. On the next frame the boss drops from 100 to 90 and turns red.
        Input.Click(600f, 600f);
        Scene.Play(1);
        Assert.True(swordSprite.enabled);
        Assert.Equal(0.75f, sword.position.y, 3);
        Assert.Equal(0f, sword.position.x, 3);
        Scene.Play(1);
        Assert.Equal(90, boss.GetComponent<BossHealth>().currentHealth);
        Assert.Equal(Color.red, boss.GetComponent<SpriteRenderer>().color);

        // Twelve frames later the swing has ended: the sword is hidden and back at its local
        // origin and rotation. Within 10 more frames the boss returns from red to white.
        Scene.Play(12);
        Assert.False(swordSprite.enabled);
        Assert.Equal(Vector3.zero, sword.localPosition);
        Assert.Equal(Quaternion.identity, sword.localRotation);
        Scene.Play(10);
        Assert.Equal(Color.white, boss.GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void ProjectilesAndRajcesCostALifeAndFlashRed()
    {
        Player player = Level.Build("final");
        var sprite = player.GetComponent<SpriteRenderer>();
        Scene.Play(1);
        // A projectile_attack clone on the player costs one of 300 lives and flashes red for under
        // 7 frames. An object tagged Rajce costs another life and logs its own line.
        Object.Instantiate(Place(Scene.Prefab("projectile_attack"), 0f, 0f), Vector3.zero, Quaternion.identity);
        Scene.Play(1);
        Assert.Contains("Player hit! Lives remaining: 299", log.ToString());
        Assert.Equal(Color.red, sprite.color);
        Scene.Play(7);
        Assert.Equal(Color.white, sprite.color);

        Place(new GameObject("minion") { tag = "Rajce" }, 0f, 0f);
        Scene.Play(1);
        Assert.Contains("Player hit by Rajce! Lives remaining: 298", log.ToString());
        Assert.Equal(Color.red, sprite.color);
    }

    /// <summary>
    /// Each level's zone lies in the direction of toZone, which is left for rajce. After its boss
    /// spawns and is destroyed, walking out for one second and back in for one second must not
    /// spawn it again.
    /// </summary>
    [Theory]
    [InlineData("final", "FinalBoss(Clone)", KeyCode.D)]
    [InlineData("paprika", "Paprika(Clone)", KeyCode.D)]
    [InlineData("rajce", "Rajce(Clone)", KeyCode.A)]
    public void EnteringAZoneSpawnsItsBossOnce(string level, string boss, KeyCode toZone)
    {
        Level.Build(level);
        Hold(120, toZone);
        Assert.NotNull(GameObject.Find(boss));
        Object.Destroy(GameObject.Find(boss));
        Hold(60, toZone == KeyCode.D ? KeyCode.A : KeyCode.D);
        Hold(60, toZone);
        Assert.Null(GameObject.Find(boss));
    }

    [Fact]
    public void ThePaprikaZoneOnTheWayDoesNotKeepTheFinalBossFromSpawning()
    {
        Player player = Level.Build("final");
        // A Paprika zone at x 5, on the way to the final zone, spawns Paprika, and the final boss
        // still spawns, so passing one zone does not block the other.
        player.bossSpawnerPaprika = new GameObject("Paprika Spawner").AddComponent<BossSpawner>();
        player.bossSpawnerPaprika.bossPrefab = Scene.Prefab("Paprika");
        Place(new GameObject("boss_spawn_trigger_paprika"), 5f, 0f);
        Hold(120, KeyCode.D);
        Assert.NotNull(GameObject.Find("Paprika(Clone)"));
        Assert.NotNull(GameObject.Find("FinalBoss(Clone)"));
    }

    [Fact]
    public void AnUnsetSpawnerFallsBackToTheTaggedOneElseWarns()
    {
        // With bossSpawner cleared, the player falls back to the BossSpawner object found by its
        // tag. Untagging that object leaves no spawner, so nothing spawns and a warning is logged.
        Level.Build("final").bossSpawner = null;
        Hold(120, KeyCode.D);
        Assert.NotNull(GameObject.Find("FinalBoss(Clone)"));

        Level.Build("final").bossSpawner = null;
        GameObject.Find("BossSpawner").tag = "Untagged";
        Hold(120, KeyCode.D);
        Assert.Null(GameObject.Find("FinalBoss(Clone)"));
        Assert.Contains("Warning: Player: BossSpawner not assigned", log.ToString());
    }

    [Fact]
    public void CameraFollowsThePlayerBySmoothSpeedKeepingItsZ()
    {
        Player player = Level.Build("final");
        Transform cam = Camera.main.transform;
        Scene.Play(1);
        // The camera closes an eighth of the remaining gap each frame. Going from 0 toward x 8 it
        // reaches 1, then 1 + (8 - 1) / 8 = 1.875, while y goes from 0 to 0.5 toward 4 and z stays
        // at -10.
        player.transform.position = new Vector3(8f, 4f, 0f);
        Scene.Play(1);
        Assert.Equal(1f, cam.position.x, 3);
        Assert.Equal(0.5f, cam.position.y, 3);
        Scene.Play(1);
        Assert.Equal(1.875f, cam.position.x, 3);
        Assert.Equal(-10f, cam.position.z, 3);
    }
}
