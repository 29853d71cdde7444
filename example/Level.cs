using UnityEngine;

/// <summary>
/// Builds one of the game's boss levels as its scene would hold it, with blank placeholder
/// sprites and the fields set as the inspector would.
/// </summary>
public static class Level
{
    /// <summary>Builds final, paprika or rajce and returns the player; null for another name.</summary>
    public static Player Build(string level)
    {
        Scene.Clear();
        Player player = new GameObject("Player") { tag = "Player" }.AddComponent<Player>();
        player.gameObject.AddComponent<Collider2D>();
        player.sprites = Sprites("walk", 4);
        var sword = new GameObject("Sword") { tag = "Sword" };
        sword.AddComponent<SpriteRenderer>();
        sword.AddComponent<Collider2D>();
        sword.transform.SetParent(player.transform);
        player.swordTransform = sword.transform;

        var cam = new GameObject("Main Camera") { tag = "MainCamera" };
        cam.transform.position = new Vector3(0f, 0f, -10f);
        cam.AddComponent<Camera>();
        cam.AddComponent<Cam>();

        // Projectiles sit on a layer that doesn't collide with itself, so a volley doesn't destroy itself.
        var projectile = Scene.Prefab("projectile_attack");
        projectile.layer = 8;
        Physics2D.IgnoreLayerCollision(8, 8);
        projectile.AddComponent<Projectile>();
        projectile.AddComponent<Rigidbody2D>();
        projectile.AddComponent<Collider2D>().radius = 0.2f;

        BossSpawner spawner = new GameObject("BossSpawner") { tag = "BossSpawner" }.AddComponent<BossSpawner>();
        switch (level)
        {
            case "final":
            {
                GameObject boss = Boss(Scene.Prefab("FinalBoss"));
                var volley = boss.AddComponent<ProjectileVolley>();
                volley.projectilePrefab = projectile;
                var beams = boss.AddComponent<BeamsAttack>();
                beams.beamPrefab = projectile;
                beams.player = player;
                var rolling = boss.AddComponent<RollingAttack>();
                rolling.player = player.transform;
                rolling.rollSprites = Sprites("roll", 4);
                var controller = boss.AddComponent<BossController>();
                controller.bossHealth = boss.GetComponent<BossHealth>();
                controller.spriteRenderer = boss.GetComponent<SpriteRenderer>();
                controller.phases = new[]
                {
                    new BossController.BossPhase { name = "Volley", maxHealthPercent = 1f, attacks = new BossAttack[] { volley } },
                    new BossController.BossPhase { name = "Beams and roll", maxHealthPercent = 0.5f, attacks = new BossAttack[] { beams, rolling } },
                };
                spawner.bossPrefab = boss;
                player.bossSpawner = spawner;
                Zone("Final Boss Zone", 10f, 0f).tag = "Final Boss";
                Zone("Boss Room Door", -10f, 0f).AddComponent<BossRoomTrigger>().spawner = spawner;
                break;
            }
            case "paprika":
            {
                GameObject boss = Boss(Scene.Prefab("Paprika"));
                boss.AddComponent<ProjectileVolley>().projectilePrefab = projectile;
                boss.AddComponent<BeamsAttack>().beamPrefab = projectile;
                // Added after its attacks, so the controller's Reset makes its default phase of them all.
                var controller = boss.AddComponent<bossControllerPaprika>();
                controller.bossHealth = boss.GetComponent<BossHealth>();
                controller.spriteRenderer = boss.GetComponent<SpriteRenderer>();
                spawner.bossPrefab = boss;
                player.bossSpawnerPaprika = spawner;
                Zone("boss_spawn_trigger_paprika", 10f, 0f);
                break;
            }
            case "rajce":
            {
                GameObject boss = Boss(new GameObject("Rajce_Boss"));
                boss.transform.position = new Vector3(-29f, 23f, 0f);
                var controller = boss.AddComponent<BossControllerRajce>();
                controller.bossHealth = boss.GetComponent<BossHealth>();
                controller.spriteRenderer = boss.GetComponent<SpriteRenderer>();
                GameObject minion = Scene.Prefab("Rajce");
                minion.tag = "Rajce";
                minion.AddComponent<SpriteRenderer>();
                minion.AddComponent<Collider2D>();
                spawner.bossPrefab = minion;
                player.bossSpawnerRajce = spawner;
                Zone("boss_spawn_trigger_rajce", -10f, 0f);
                Zone("Gate", 10f, 0f).tag = "Gate";
                break;
            }
            default:
                return null;
        }
        return player;
    }

    static Sprite[] Sprites(string name, int count)
    {
        var sprites = new Sprite[count];
        for (int i = 0; i < count; i++) sprites[i] = new Sprite(name + "_" + i);
        return sprites;
    }

    /// <summary>BossHealth comes first, so the health is set when the controller's OnEnable reads it.</summary>
    static GameObject Boss(GameObject boss)
    {
        boss.AddComponent<BossHealth>();
        boss.AddComponent<SpriteRenderer>();
        boss.AddComponent<Collider2D>().radius = 0.75f;
        return boss;
    }

    static GameObject Zone(string name, float x, float y)
    {
        var zone = new GameObject(name);
        zone.transform.position = new Vector3(x, y, 0f);
        zone.AddComponent<Collider2D>().radius = 1f;
        return zone;
    }
}
