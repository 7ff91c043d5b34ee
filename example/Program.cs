// The host: builds the level, runs its frames, sends what physics would.
using System;
using UnityEngine;
using UnityEngine.AI;

// The manager is created first, so its Awake sets GameManager.Instance before any enemy exists.
new GameObject().AddComponent<GameManager>();
var enemy = Program.CreateEnemy();
var player = new GameObject { tag = "Player" };
player.transform.position = new Vector3(0, 0, 20);
var bullet = new Collision { gameObject = new GameObject { tag = "bullet" } };
// At 1/60 second per frame, the loop covers at most 20 seconds. It stops early once the enemy is
// destroyed and tests false.
for (int frame = 1; frame <= 1200 && enemy; frame++) {
    if (frame == 30) enemy.gameObject.SendMessage("OnTriggerEnter", player.AddComponent<CapsuleCollider>());
    if (frame == 180) player.transform.position = new Vector3(4, 0, 7);
    // From 15 seconds on, one bullet hit arrives each second.
    if (frame >= 900 && frame % 60 == 0) enemy.gameObject.SendMessage("OnCollisionEnter", bullet);
    Frame.Step();
    if (frame % 60 == 0 && enemy)
        Console.WriteLine($"{frame / 60}s {enemy.AIState} {enemy.GetComponent<Animator>().State} flash {enemy.MuzzleFlash.activeSelf} HP {enemy.HP}");
}
Console.WriteLine($"Corpse at {GameObject.FindWithTag("Corpse")?.transform.position}, tasks complete: {GameManager.Instance.TasksCompleted}");

public partial class Program {
    public static AIBehaviour CreateEnemy() {
        var enemy = new GameObject();
        enemy.AddComponent<Animator>();
        enemy.AddComponent<NavMeshAgent>();
        enemy.AddComponent<CapsuleCollider>();
        enemy.AddComponent<bl_MiniMapItem>();
        var ai = enemy.AddComponent<AIBehaviour>();
        ai.MuzzleFlash = new GameObject();
        // The corpse starts inactive, so FindWithTag skips it until it is activated. The final
        // line then prints its position, or nothing if no active corpse is found.
        ai.DeadReplacement = new GameObject { tag = "Corpse" };
        ai.DeadReplacement.SetActive(false);
        return ai;
    }
}
