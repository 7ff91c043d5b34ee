/*
 * These xUnit tests check the enemy script; each test gets a new enemy and GameManager. They feed
 * it trigger and collision messages through SendMessage, advance frames with Frame.Step, and check
 * its state, animation, muzzle flash, HP and task count. The stub scene list and clock are static,
 * so objects from earlier tests remain and keep running during later ones.
 */
using UnityEngine;
using Xunit;
using States = AIBehaviour.States;

public class AIBehaviourTests {
    readonly AIBehaviour enemy = Program.CreateEnemy();
    readonly GameManager manager = new GameObject().AddComponent<GameManager>();

    static void Play(int frames) {
        for (int i = 0; i < frames; i++) Frame.Step();
    }

    Collider Enter(float x, float z, string tag = "Player") {
        var player = new GameObject { tag = tag };
        player.transform.position = new Vector3(x, 0, z);
        var col = player.AddComponent<CapsuleCollider>();
        enemy.gameObject.SendMessage("OnTriggerEnter", col);
        return col;
    }

    void Hit(string tag, int layer = 0) =>
        enemy.gameObject.SendMessage("OnCollisionEnter", new Collision { gameObject = new GameObject { tag = tag, layer = layer } });

    /// <summary>
    /// The muzzle flash must be active exactly when the animation state is ATTACK.
    /// </summary>
    void Shows(string state) {
        Assert.Equal(state, enemy.GetComponent<Animator>().State);
        Assert.Equal(state == "ATTACK", enemy.MuzzleFlash.activeSelf);
    }

    [Fact]
    public void IdlesWhilePlayerIsOutOfRange() {
        Enter(0, 12.3f);
        Play(10);
        Assert.Equal(States.IDLE, enemy.AIState);
        Shows("IDLE");
    }

    [Fact]
    public void SpotsAndLosesPlayer() {
        var player = Enter(0, 20);
        Assert.Same(player.gameObject.transform, enemy.Target);
        Assert.Equal(States.ATTACKING, enemy.AIState);
        enemy.gameObject.SendMessage("OnTriggerExit", player);
        Assert.Equal(States.IDLE, enemy.AIState);
    }

    [Fact]
    public void TurnsToPlayerAsideThenShoots() {
        // One frame runs first so that Start has been called before the player enters.
        Play(1);
        Enter(8, 8);
        Play(2);
        Shows("IDLE");
        // Two frames are too few to face a player standing off to the side. After 132 frames,
        // about 2.2 seconds, the attack shows.
        Play(130);
        Shows("ATTACK");
    }

    [Fact]
    public void TakesHits() {
        Play(1);
        // From 100 HP, a bullet plus a 30-point hit leave 50, so a bullet costs 20. An untagged
        // hit on layer 5 then brings HP to 0.
        Hit("bullet");
        enemy.GetHit(30);
        Assert.Equal(50, enemy.HP);
        Hit("Untagged", 5);
        Assert.Equal(0, enemy.HP);
    }

    [Fact]
    public void DiesIntoCorpse() {
        enemy.DeadReplacement.tag = "Dead";
        enemy.gameObject.transform.position = new Vector3(3, 0, 4);
        Play(1);
        enemy.GetHit(110);
        Assert.False(enemy.gameObject);
        Assert.Equal(new Vector3(3, 0, 4), GameObject.FindWithTag("Dead").transform.position);
        Assert.True(enemy.GetComponent<bl_MiniMapItem>().Hidden);
        Assert.Equal(1, manager.TasksCompleted);
    }

    [Fact]
    public void IgnoresOtherTagsAndHitsAfterDeath() {
        Enter(0, 8, "Untagged");
        Hit("Untagged");
        Assert.Null(enemy.Target);
        Assert.Equal(100, enemy.HP);
        // Even with no replacement set, death must still destroy the enemy and count one task. The
        // later bullet must not push HP below 0.
        enemy.DeadReplacement = null;
        enemy.GetHit(100);
        Hit("bullet");
        Play(1);
        Assert.False(enemy.gameObject);
        Assert.Equal(0, enemy.HP);
        Assert.Equal(1, manager.TasksCompleted);
    }
}
