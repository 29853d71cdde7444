/*
 * Checks the final boss's volley and beams attacks and the Projectile component by stepping the
 * scene with Scene.Play and reading positions, velocities, sprites and health. Frames run at 60
 * per second here, so 60 frames is one second of game time. The projectile checks run once with 2D
 * colliders and once with 3D ones through the same generic routine.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class AttackTests : GameTest
{
    [Fact]
    public void VolleySpreadsBeamsAimAndTheRollCarriesTheBossToThePlayer()
    {
        Player player = Level.Build("final");
        Scene.Play(1);
        player.bossSpawner.SpawnNow();
        GameObject boss = GameObject.Find("FinalBoss(Clone)");
        Scene.Play(45);
        // The sorted flight angles of the five Rigidbody2D projectiles should fan out in 11.25
        // degree steps on each side of -90, which is straight down.
        float[] angles = Scene.Live().Select(o => o.GetComponent<Rigidbody2D>()).Where(rb => rb != null)
            .Select(rb => Mathf.Atan2(rb.linearVelocity.y, rb.linearVelocity.x) * Mathf.Rad2Deg).OrderBy(a => a).ToArray();
        Assert.Equal(5, angles.Length);
        Assert.All(new[] { -112.5f, -101.25f, -90f, -78.75f, -67.5f }.Zip(angles), a => Assert.Equal(a.First, a.Second, 2));

        // Taking 50 of the 100 health puts the boss at half health, where it switches to its beams
        // phase.
        boss.GetComponent<BossHealth>().TakeDamage(50);
        Scene.Play(35);
        float before = Vector3.Distance(boss.transform.position, player.transform.position);
        var sprites = new HashSet<Sprite>();
        var beams = new List<GameObject>();
        var fired = new List<int>();
        var from = new List<Vector3>();
        // The loop runs 121 frames so that beams fired at frames 0, 60 and 120, one second apart,
        // all fall inside it. Each new beam is checked once and then added to beams, so Except
        // skips it on later frames. At frame 60 the roll has covered half the distance to the
        // player.
        for (int i = 0; i < 121; i++)
        {
            Scene.Play(1);
            sprites.Add(boss.GetComponent<SpriteRenderer>().sprite);
            if (i == 60) Assert.Equal(before / 2f, Vector3.Distance(boss.transform.position, player.transform.position), 2);
            foreach (var beam in Scene.Live().Where(o => o.GetComponent<Projectile>()?.sourceAttack is BeamsAttack).Except(beams).ToList())
            {
                // Each beam leaves from where the rolling boss is now, aimed at the player.
                Assert.InRange(Vector3.Distance(boss.transform.position, beam.transform.position), 0f, 0.2f);
                Vector3 aim = (player.transform.position - beam.transform.position).normalized * 5f;
                Assert.Equal(aim.x, beam.GetComponent<Rigidbody2D>().linearVelocity.x, 2);
                Assert.Equal(aim.y, beam.GetComponent<Rigidbody2D>().linearVelocity.y, 2);
                beams.Add(beam);
                fired.Add(i);
                from.Add(beam.transform.position);
            }
        }
        Assert.Equal(new[] { 0, 60, 120 }, fired);
        // Launch points more than a unit apart and four distinct sprites show that the boss moved
        // and animated while rolling.
        Assert.True(Vector3.Distance(from[0], from[1]) > 1f);
        Assert.Equal(4, sprites.Count);
        Assert.InRange(Vector3.Distance(boss.transform.position, player.transform.position), 0f, 0.1f);
    }

    [Fact]
    public void ProjectileFliesPastItsBossDamagesWhatItHitsAndExpires()
    {
        Shoot<Collider2D>(0f);
        Shoot<Collider>(10f);
    }

    static void Shoot<TCollider>(float y) where TCollider : Component
    {
        Scene.Clear();
        var boss = new GameObject("Boss");
        boss.AddComponent<TCollider>();
        BossHealth own = boss.AddComponent<BossHealth>();
        var source = boss.AddComponent<ProjectileVolley>();
        var target = new GameObject("Target");
        target.transform.position = new Vector3(3f, y, 0f);
        target.AddComponent<TCollider>();
        BossHealth hit = target.AddComponent<BossHealth>();
        GameObject prefab = Scene.Prefab("projectile_attack");
        prefab.AddComponent<Projectile>();
        prefab.AddComponent<Rigidbody2D>();
        prefab.AddComponent<TCollider>();
        boss.transform.position = new Vector3(0f, y, 0f);
        Scene.Play(1);

        GameObject shot = Object.Instantiate(prefab, boss.transform.position, Quaternion.identity);
        // At 5 units per second the shot is 0.5 units out after 6 frames. It starts inside its own
        // boss's collider yet leaves that boss at 100, takes 7 from the target (100 to 93), and is
        // destroyed by that hit well before its 2 s lifetime runs out.
        shot.GetComponent<Projectile>().Initialize(new Vector2(5f, 0f), 7, source, 2f);
        Scene.Play(6);
        Assert.Equal(0.5f, shot.transform.position.x, 3);
        Scene.Play(24);
        Assert.Equal(93, hit.currentHealth);
        Assert.Equal(100, own.currentHealth);
        Assert.True(shot == null);

        GameObject stray = Object.Instantiate(prefab, boss.transform.position, Quaternion.identity);
        // The stray flies up into nothing, so only its 0.5 s lifetime removes it: it is still
        // present after 29 frames and gone after 31.
        stray.GetComponent<Projectile>().Initialize(new Vector2(0f, 5f), 7, source, 0.5f);
        Scene.Play(29);
        Assert.False(stray == null);
        Scene.Play(2);
        Assert.True(stray == null);
    }
}
