/*
 * Each fact builds a lantern beside a player on one node, sets its public tuning fields, then
 * drives frames and the cursor through Host and checks the result. The facts cover following the
 * player, the trip to the centre with its delayed node and dialogue, leading along a mover's
 * targets, and fireballs thrown from a swing. The helper stores the camera and the player in
 * fields so that each fact can move the player or read its state after the build.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LanternTests : GameTest
{
    /// <summary>
    /// Set by the Lantern helper, so they are only valid after that helper has run.
    /// </summary>
    Camera cam;
    PlayerController player;

    /// <summary>
    /// Builds a fresh camera and a player on a node at the origin, then a lantern that starts in
    /// the given state at the given position and has a dialogue manager tied to that camera.
    /// </summary>
    LanternBehavior Lantern(LanternState state, float x, float y)
    {
        cam = MainCamera();
        player = Player(Node(0, 0));
        return Lantern(player, Dialogues(cam), state, x, y);
    }

    [Fact]
    public void TheLanternCatchesUpWithThePlayerAndTurnsWithTheCursor()
    {
        LanternBehavior lantern = Lantern(LanternState.none, 0, 0);
        lantern.maxDistanceFromPlayer = 1;
        lantern.isTurning = true;
        // With maxDistanceFromPlayer at 1, a single frame is enough to reach (1, 1, 0).
        Host.Frame();
        Assert.Equal(new Vector3(1, 1, 0), lantern.transform.position);
        Assert.False(lantern.startingNode.activeSelf);

        player.transform.position = new Vector3(6, 0, 0);
        // The cursor sits straight above the player's new spot, and the rotator is expected to
        // settle at 270 degrees.
        Host.MouseTo(new Vector2(6, 3));
        Host.Run(3);
        Assert.True(Vector2.Distance(lantern.transform.position, player.transform.position) < 1.5f);
        Assert.Equal(270, lantern.positionRotatorTransform.eulerAngles.z, 1);
    }

    [Fact]
    public void TheLanternGoesToTheCentreSitsThenShowsItsNodeAndDialogue()
    {
        LanternBehavior lantern = Lantern(LanternState.goingToCenter, 20, 0);
        lantern.centerPosition = Obj("center", 0, 3).transform;
        lantern.goingToCenterSpeed = 0.5f;
        lantern.nodeDelay = 0.5f;
        lantern.nodeAppearsWhenSitting = true;
        lantern.triggersDialogueAfterSitting = true;
        lantern.sittingDialogue = Lines("Je t'attends");
        // Starting at (20, 0) with speed 0.5, the lantern must be sitting at the centre within one
        // second. The node then appears only after the 0.5 s nodeDelay.
        Host.Run(1);
        Assert.Equal(LanternState.onCenter, lantern.state);
        Assert.True(lantern.GetComponent<Animator>().GetBool("sit"));
        Assert.False(lantern.startingNode.activeSelf);
        Host.Run(0.5f);
        Assert.True(lantern.startingNode.activeSelf);
        Assert.True(lantern.dialogueManager.dialogueHasStarted);

        // Finishing the sitting dialogue is what switches the animator to waiting.
        ReadAll(lantern.dialogueManager);
        Host.Frame();
        Assert.True(lantern.GetComponent<Animator>().GetBool("waiting"));
    }

    [Fact]
    public void TheRaisedLanternLeadsAlongTheMoversTargets()
    {
        LanternBehavior lantern = Lantern(LanternState.none, 0, 0);
        LanternMover mover = Make<LanternMover>();
        mover.lantern = lantern;
        mover.playerTransform = player.transform;
        mover.targets = new List<Transform> { Obj("t0", 0, 3).transform, Obj("t1", 0, 6).transform };
        mover.speed = 0.2f;
        mover.minDistance = 0.1f;
        mover.playerDistance = 2;
        lantern.raisingDelay = 0.5f;
        // The game is paused here, and the lantern is still expected to rise and lead.
        GameManager.gameState = GameState.paused;
        Host.Frame();

        lantern.StartCoroutine("RaiseAndLead");
        mover.StartLeading();
        // 0.6 s covers the 0.5 s raisingDelay.
        Host.Run(0.6f);
        Assert.Equal(LanternState.leading, lantern.state);
        Host.Run(1);
        Assert.Equal(mover.targets[0].position, lantern.transform.position);
        Assert.False(mover.isMovingLantern);

        // The lantern halts at the first target. Moving the player to (0, 2) puts it within
        // playerDistance 2, and the mover goes on to the second target.
        player.transform.position = new Vector3(0, 2, 0);
        Host.Run(1);
        Assert.Equal(mover.targets[1].position, lantern.transform.position);
    }

    [Fact]
    public void ASwingOnTheLanternThrowsAFireballThatHitsAnEnemy()
    {
        Audio();
        LanternBehavior lantern = Lantern(LanternState.bossFight, 0, 0);
        lantern.transform.position = new Vector3(0, 0, 1);
        player.canThrowFireBall = true;
        lantern.fireballCD = 1;
        GameObject ball = Host.Prefab(Body("fireball", 0, 0, "Untagged", 0.3f));
        ball.AddComponent<FireBall>().movementSpeed = 10;
        ball.GetComponent<FireBall>().explosion = Fx();
        lantern.fireball = ball;
        SupervisorChainSaw enemy = Body("enemy", 4, 0.5f, "Enemy").AddComponent<SupervisorChainSaw>();
        enemy.target = player.gameObject;
        enemy.bossHP = 3;
        enemy.atkCD = enemy.MovementsCD = 1000;
        Host.MouseTo(new Vector2(5, 0));
        Host.Frame();

        // Two swings cost only one hit point and one sound. The second swing falls inside the
        // one-second fireballCD.
        Swing(player);
        Swing(player);
        Assert.Equal(2, enemy.bossHP);
        Assert.Single(Audiomanager.audioManager.effectsSource.oneShots);
        Assert.Null(GameObject.Find("fireball(Clone)"));
        // The explosion keeps the lantern's depth of 1, not the ball's depth of 0.
        Assert.Equal(1, GameObject.Find("fx(Clone)").transform.position.z);
    }

    [Fact]
    public void ClampedFireballsFlyInTheQuarterOfTheCursor()
    {
        Audio();
        LanternBehavior lantern = Lantern(LanternState.bossFight, 0, 0);
        player.canThrowFireBall = true;
        lantern.fireBallClamped = true;
        lantern.fireball = Host.Prefab(Obj("fireball"));
        // The cursor is mostly above and a little to the left, and the clamped throw is expected
        // to point at 0 degrees.
        Host.MouseTo(new Vector2(-1, 3));
        Host.Frame();
        Swing(player);
        Assert.Equal(0, GameObject.Find("fireball(Clone)").transform.eulerAngles.z, 1);
    }
}
