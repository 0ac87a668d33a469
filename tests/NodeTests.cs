/*
 * These facts check node play. They cover fire state sizes and particle output, dashing over
 * linked nodes, hits from swings, the starting node that pulls and turns the player, lit
 * indication nodes, and death. Each fact wires the components through public fields, advances time
 * through Host and asserts on state fields, animator values or particle settings. Nodes are built
 * with Node and joined with Link, and a player only reaches a node that is linked, available and
 * not paused.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class NodeTests : GameTest
{
    [Fact]
    public void FireStatesGoFromMaxDownAndChangeStateWritesTheParticles()
    {
        LanternFireManager fire = Fire();
        Gerbe gerbe = Gerbe(fire);
        Host.Frame();
        // Four boss states step down by 0.5 from a 3 maximum, giving 3, 2.5, 2 and 1.5.
        // StartBossFight applies the first one, so the back particle size is 3 and the front shape
        // radius is 2.
        fire.InitializeBossStates(4);
        fire.StartBossFight();
        Assert.Equal(new[] { 3f, 2.5f, 2f, 1.5f }, fire.states.ConvertAll(s => s.size));
        Assert.Equal(3, fire.backPSystem.main.startSize);
        Assert.Equal(2, fire.frontPSystem.shape.radius);

        // Choosing the fourth state marks the last state, and the front size follows it to 1.5.
        fire.ChangeState(fire.states[3]);
        Host.Frame();
        Assert.True(fire.isAtLastState);
        Assert.Equal(1.5f, fire.frontPSystem.main.startSize);

        fire.Burst();
        gerbe.Burst();
        Assert.True(fire.leftBurst.isPlaying && gerbe.particles.isPlaying);
        Assert.True(gerbe.particles.gameObject.activeSelf);
        // The gerbe particles object is switched off again within 0.6 s of its burst.
        Host.Run(0.6f);
        Assert.False(gerbe.particles.gameObject.activeSelf);
        fire.Extinguish();
        Assert.False(fire.backPSystem.gameObject.activeSelf || fire.frontPSystem.gameObject.activeSelf);
    }

    [Fact]
    public void EnigmaStatesGrowFromMinAndStartEnigmaShowsTheFirst()
    {
        LanternFireManager fire = Fire();
        Host.Frame();
        // Enigma states run the other way, growing by 0.5 from 1, and starting shows the smallest
        // one.
        fire.InitializeEnigmaStates(4);
        fire.StartEnigma();
        Assert.Equal(new[] { 1f, 1.5f, 2f, 2.5f }, fire.states.ConvertAll(s => s.size));
        Assert.Equal(1, fire.backPSystem.main.startSize);
        Host.Frame();
        Assert.False(fire.isAtLastState);
    }

    [Fact]
    public void ThePlayerDashesToAClickedReachableNodeAndEachSwingHitsOnce()
    {
        MainCamera();
        AvailableNodes a = Node(0, 0), b = Node(3, 0);
        Link(a, b);
        PlayerController player = Player(a, b);
        SupervisorChainSaw boss = Body("boss", 3, 0, "Enemy", 2).AddComponent<SupervisorChainSaw>();
        boss.target = player.gameObject;
        boss.bossHP = 5;
        boss.atkCD = boss.MovementsCD = 1000;
        Host.Frame();

        // The boss sits on node b, so the dash target and the enemy share the spot at (3, 0).
        Host.MouseTo(b.transform.position);
        Host.Click();
        Assert.True(player.isDashing);
        Assert.Equal(b.gameObject, player.clickedNode);
        // The dash has ended within 0.3 s and the player is exactly on b.
        Host.Run(0.3f);
        Assert.False(player.isDashing);
        Assert.Equal(new Vector3(3, 0, 0), player.transform.position);

        // Each swing takes exactly one point off (5 to 4 to 3), and the attack object is off again
        // afterwards, so one swing cannot hit twice.
        Swing(player);
        Assert.Equal(4, boss.bossHP);
        Assert.False(player.isAttacking);
        Assert.False(player.attackObject.activeSelf);
        Swing(player);
        Assert.Equal(3, boss.bossHP);
    }

    [Fact]
    public void AnUnreachableOrUnavailableNodeIsNotTaken()
    {
        MainCamera();
        AvailableNodes a = Node(0, 0), b = Node(3, 0), c = Node(6, 0);
        Link(a, b);
        Link(b, c);
        PlayerController player = Player(a, b, c);
        Host.Frame();
        // Three refusals in turn: c is not linked to a, then b is flagged unavailable, then b is
        // available again but the game is paused. In every case clickedNode stays on a.
        DashTo(player, c);
        Assert.Equal(a.gameObject, player.clickedNode);

        b.isDisponible = false;
        DashTo(player, b);
        Assert.Equal(a.gameObject, player.clickedNode);

        b.isDisponible = true;
        GameManager.gameState = GameState.paused;
        DashTo(player, b);
        Assert.Equal(a.gameObject, player.clickedNode);
    }

    [Fact]
    public void StartingNodeDragsThePlayerAndIndicationNodesLightWhileOnThem()
    {
        Camera cam = MainCamera();
        AvailableNodes a = Node(0, 0);
        PlayerController player = Player(a);
        StartingNode start = Body("start", 2, 2).AddComponent<StartingNode>();
        // marcsLayer is a mask with only bit 9 set, so it matches the layer just given to the
        // starting node.
        start.gameObject.layer = 9;
        start.playerTransform = player.transform;
        start.playerPoint = start.transform;
        start.dialogueManager = Dialogues(cam);
        start.marcsLayer = 1 << 9;
        start.dash = KeyCode.Mouse0;
        start.overlapCircleSize = 0.1f;
        start.playerSmoothness = 10;
        start.doesntDrag = true;
        IndicationNodes indication = Make<IndicationNodes>(2, 2);
        indication.player = player.gameObject;
        indication.connectionsToLightUp = new List<ParticleSystem> { Particles("connection", null) };
        Host.Frame();
        Assert.True(start.isWaitingForPlayer);
        // The connection emits nothing until the player stands on the node, and then its emission
        // rate reaches 130.
        Assert.Equal(0, indication.connectionsToLightUp[0].emission.rateOverTime);

        Host.MouseTo(new Vector2(2, 2));
        Host.Click();
        Assert.True(start.movesPlayer);
        Host.Run(2);
        Assert.True(start.playerIsOnPoint);
        Assert.False(start.isWaitingForPlayer);
        Assert.True(indication.playerOnThisNode);
        Assert.Equal(130, indication.connectionsToLightUp[0].emission.rateOverTime);
    }

    [Fact]
    public void StartingNodeTurnsThePlayerTowardTheCursor()
    {
        Camera cam = MainCamera();
        PlayerController player = Player(Node(0, 0));
        StartingNode start = Make<StartingNode>(0, 0);
        start.playerTransform = player.transform;
        start.playerPoint = start.transform;
        start.dialogueManager = Dialogues(cam);
        start.isNodeSystem = true;
        string blends = "";
        // The cursor goes right, up, left, down, then just below right. The expected Blend values
        // are 1, 0.333, 0, 0.666 and 1, so a cursor slightly below the right axis still reads as
        // right.
        foreach (Vector2 cursor in new[] { new Vector2(3, 0.2f), new Vector2(0, 3), new Vector2(-3, 0), new Vector2(0.2f, -3), new Vector2(3, -0.2f) })
        {
            Host.MouseTo(cursor);
            Host.Frame();
            blends += player.anim.GetFloat("Blend") + " ";
        }
        Assert.Equal("1 0.333 0 0.666 1 ", blends);
    }

    [Fact]
    public void DyingReloadsTheSceneUnlessTheShieldIsUp()
    {
        Camera cam = MainCamera();
        Audio();
        PlayerController player = Player(Node(0, 0));
        PlayerDeath death = player.GetComponent<PlayerDeath>();
        death.transitionScreen = Transition(cam, Dialogues(cam));
        Host.SetScene("1_2_Boss");
        Host.Frame();

        // With the shield up, a Die message doesn't close the transition even after 1.1 s.
        death.shieldUp = true;
        player.gameObject.SendMessage("Die");
        Host.Run(1.1f);
        Assert.False(death.transitionScreen.localAnim.GetBool("close"));

        death.shieldUp = false;
        // A body tagged Attack overlapping the player triggers death once the shield is down.
        Body("fireball", 0, 0, "Attack");
        Host.Frame();
        Assert.True(death.transitionScreen.localAnim.GetBool("close"));
        Host.Run(1.1f);
        // The same scene is reloaded, and that reload destroys the old player.
        Assert.Equal("1_2_Boss", SceneManager.GetActiveScene().name);
        Assert.True(player == null);
    }
}
