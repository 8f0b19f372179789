// The scene table's running: the enemies, pickups and coins on each hole (the course runs along +z from the tee),
// and the power-up text the pickups show.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using EnemyType = EnemyNinjaBehavior.EnemyType;

public static partial class SceneTable
{
    // Each hole's enemies, "Type x z"; the pickups, one of each type, lie in a row across the course at z 150
    // (double coins in the middle).
    static readonly string[] Foes =
    {
        "Default 0 300|Default 30 320|Gopher 60 450|BombGopher 150 900",
        "Default 110 330|Gopher -110 300|Default 0 620",
        "Default 0 400|DefaultBig 20 420|Gopher -60 800|BombGopher 120 1200|Shield 0 1500",
    };

    static void Enemies(int hole)
    {
        foreach (var foe in Foes[hole - 1].Split('|').Select(f => f.Split(' ')))
            Enemy(Enum.Parse<EnemyType>(foe[0]), new Vector3(Number(foe[1]), 0.1f, Number(foe[2])));
        foreach (PickupController.PickupType type in Enum.GetValues(typeof(PickupController.PickupType)))
        {
            var pickup = Root(type + "Pickup", typeof(PickupController));
            pickup.tag = "Pickup";
            pickup.transform.position = new Vector3(((int)type + 2) % 5 * 24 - 48, 3, 150);
            pickup.GetComponent<PickupController>().type = type;
            Child(pickup, "Model", typeof(MeshRenderer));
        }
        // A few coins along the start of the run from the tee: two before the double coins, two after
        foreach (var (x, z) in new[] { (-10, 50), (-8, 100), (-4, 170), (-3, 190) })
            Coin(new Vector3(x, 3, z));
    }

    // A coin: a trigger that the runner's body meets (RunningController.HitObject knows it by its tag), on Ignore Raycast
    // so that the ground rays pass it
    static void Coin(Vector3 position)
    {
        var coin = Root("Coin", typeof(BoxCollider));
        coin.tag = "Coin";
        coin.layer = 2;
        coin.transform.position = position;
        var box = coin.GetComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(6, 6, 6);
        Child(coin, "Model", typeof(MeshRenderer));
    }

    // An enemy: its model (a renderer, for the hit flash and the damage number's height) and, for the gophers,
    // the projectile they throw; the sound controller each type's casts expect.
    static void Enemy(EnemyType type, Vector3 position)
    {
        bool gopher = type == EnemyType.Gopher || type == EnemyType.BombGopher;
        var go = Root(type + "Enemy", typeof(EnemyNinjaBehavior), typeof(Animator), typeof(EnemyNinjaEffectController),
            gopher ? typeof(GopherSoundController) : typeof(EnemySoundController));
        go.transform.position = position;
        Child(go, "Model", typeof(MeshRenderer));
        var enemy = go.GetComponent<EnemyNinjaBehavior>();
        enemy.type = type;
        enemy.aggroDistance = 100;
        enemy.currentHealth = type == EnemyType.DefaultBig ? 150 : 100;
        enemy.shieldRotationSpeed = 2;
        if (gopher)
            enemy.projectileObject = Inactive(Child(go, "Projectile", typeof(EnemyProjectile)));
    }

    static void RunningPrefabs()
    {
        Host.AddPrefab(typeof(Resources), "UI/Prefabs/PowerUpTextPrefab", go =>
        {
            go.AddComponent<Text>();
            go.AddComponent<PowerUpTextController>();
        });
    }
}
