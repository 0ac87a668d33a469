/*
 * Drives three bosses through simulated time, sword swings and dashes on a row of linked nodes,
 * checking hit points, phases, telegraphed lanes, fireballs and the end state. Arena fills the
 * shared cam, player and nodes fields, so each boss builder (Deni, Colere) must call it before
 * wiring those fields into its boss. Tests advance the game with Host.Run and Host.Frame, so each
 * assertion depends on how much simulated time has passed since the step before it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public partial class BossTests : GameTest
{
    Camera cam;
    PlayerController player;
    /// <summary>
    /// Nodes in creation order: index 0 is where the player starts, and tests name lanes by index.
    /// </summary>
    List<AvailableNodes> nodes;

    /// <summary>An arena of nodes in a row, the player on the first, with the camera, music and fire.</summary>
    void Arena(int count)
    {
        cam = MainCamera();
        Audio();
        nodes = Enumerable.Range(0, count).Select(i => Node(i * 3, 0)).ToList();
        // Each node is linked only to the one before it, so the arena is a chain; with count 5 the
        // links are 0-1, 1-2, 2-3 and 3-4.
        for (int i = 1; i < count; i++) Link(nodes[i - 1], nodes[i]);
        player = Player(nodes.ToArray());
    }

    /// <summary>
    /// Consecutive points one unit apart along x from the given start; Points(3, 0, 5) gives
    /// objects at (0,5), (1,5) and (2,5).
    /// </summary>
    static List<GameObject> Points(int count, float x, float y) => Enumerable.Range(0, count).Select(i => Obj("point", x + i, y)).ToList();

    BossDeni Deni()
    {
        Arena(5);
        BossDeni deni = Boss<BossDeni>(player);
        deni.allNodes = nodes;
        // With 10 HP and thresholds 6 and 3, the fight test expects phase 2 after the fourth hit
        // (HP 6) and phase 3 after the seventh (HP 3).
        deni.bossHP = 10;
        deni.seuilPhase2 = 6;
        deni.seuilPhase3 = 3;
        deni.masks = Points(3, 0, 5);
        deni.statues = Points(3, -10, 5);
        // Each statue gets a collider and a DeniPhase3 aimed at the player; the fight test expects
        // both the collider and the phase3 flag off once the boss dies.
        foreach (GameObject statue in deni.statues)
        {
            statue.AddComponent<BoxCollider2D>();
            statue.AddComponent<DeniPhase3>().player = player.gameObject;
            statue.GetComponent<DeniPhase3>().moveSpeed = 0.05f;
        }
        deni.target = player.gameObject;
        deni.fxCoup = Fx();
        deni.blinker = Blinker();
        deni.destinations = Points(3, 0, -5);
        deni.destinations2 = Points(3, 0, 8);
        deni.destinationTransition = Points(2, -5, 0);
        deni.destinations3 = Points(2, 0, -6);
        deni.destinations4 = Points(2, 0, 9);
        deni.destinationTransition3 = Points(3, -8, 2);
        // Enumerable.Repeat repeats one reference, so all four entries of all three heart lists
        // are the same single "heart" object.
        deni.heartPosition = deni.heartPosition2 = deni.heartPosition3 = Enumerable.Repeat(Obj("heart"), 4).ToList();
        deni.hearthTransition = new List<GameObject> { Obj("heartTransition") };
        // Three sources on the boss; the fight test expects the one at index 2 to be playing after
        // the first hit.
        deni.audioSources = Enumerable.Range(0, 3).Select(_ => deni.gameObject.AddComponent<AudioSource>()).ToList();
        deni.audioClips = new List<AudioClip> { Clip(), Clip(), Clip() };
        deni.fireManager = Fire();
        deni.gerbe = Gerbe(deni.fireManager);
        deni.bossEndManager = EndManager();
        return deni;
    }

    [Fact]
    public void DeniDashesOnATelegraphedLaneAndGoesThroughItsPhasesToFinishHim()
    {
        BossDeni deni = Deni();
        // 4.4 seconds is long enough for a dash lane to be telegraphed, with both the node flag
        // and its animator bool set.
        Host.Run(4.4f);
        Assert.Contains(nodes, n => n.telegraph);
        Assert.True(nodes.Exists(n => n.animTG.GetBool("telegraph")));
        Host.Run(1.5f);
        Assert.Contains(deni.statues, s => s.transform.position.y < 0);

        // Hit one takes HP from 10 to 9 and moves the fire manager to states[1].
        Swing(player);
        Assert.Equal(9, deni.bossHP);
        Assert.Equal(deni.fireManager.states[1], deni.fireManager.currentState);
        Assert.True(deni.audioSources[2].isPlaying);
        // Hits two to four bring HP to 6, the seuilPhase2 value, which must switch gamePhase to 2.
        for (int i = 0; i < 3; i++) Swing(player);
        Assert.Equal(2, deni.gamePhase);
        Host.Run(2.1f);
        // After the 2.1 second transition the first statue must stand on the first
        // destinationTransition point, within 0.01.
        Assert.True(Vector2.Distance(deni.destinationTransition[0].transform.position, deni.statues[0].transform.position) < 0.01f);

        for (int i = 0; i < 3; i++) Swing(player);
        Assert.Equal(3, deni.gamePhase);
        Host.Run(2.1f);
        Assert.True(deni.statues.TrueForAll(s => s.GetComponent<DeniPhase3>().phase3));
        Vector3 before = deni.statues[0].transform.position;
        // A single frame must bring the statue closer to the player once phase3 is on.
        Host.Frame();
        Assert.True(Vector2.Distance(deni.statues[0].transform.position, player.transform.position) < Vector2.Distance(before, player.transform.position));

        // Hits eight to ten take HP from 3 to 0, which must hand over to the end manager with
        // FinishHim, raise the player's shield and shut off the statues and the back fire
        // particles.
        for (int i = 0; i < 3; i++) Swing(player);
        Assert.Equal(0, deni.bossHP);
        Assert.Equal(BossState.FinishHim, deni.bossEndManager.bossState);
        Assert.True(player.GetComponent<PlayerDeath>().shieldUp);
        Assert.False(deni.statues[0].GetComponent<DeniPhase3>().phase3 || deni.statues[0].GetComponent<BoxCollider2D>().enabled);
        Assert.False(deni.fireManager.backPSystem.gameObject.activeSelf);
        Host.Run(2);
        // Two seconds later the first statue is expected back at its start (-10, 5), the blinker
        // at zero and the camera at (0, 0, -10).
        Assert.True(Vector2.Distance(deni.statues[0].transform.position, new Vector2(-10, 5)) < 0.1f);
        Assert.Equal(0, deni.blinker.GetFloat("_Blink"));
        Assert.Equal(new Vector3(0, 0, -10), cam.transform.position);
    }

    [Fact]
    public void DifficultyAddsHpAndMovesPhaseTwoUp()
    {
        // Set before Deni() so the first frame already sees it; the expected numbers show
        // difficulty 2 adds 4 HP (10 to 14) and raises seuilPhase2 by the same 4 (6 to 10).
        Difficulty.difficulty = 2;
        BossDeni deni = Deni();
        Host.Frame();
        Assert.Equal(14, deni.bossHP);
        Assert.Equal(10, deni.seuilPhase2);
        // The fire manager's state count is expected to match the raised HP of 14.
        Assert.Equal(14, deni.fireManager.statesCount);
        for (int i = 0; i < 3; i++) Swing(player);
        Assert.Equal(1, deni.gamePhase);
        // Three hits take HP from 14 to 11, still phase 1; the fourth reaches 10, the raised
        // threshold, and switches to phase 2.
        Swing(player);
        Assert.Equal(2, deni.gamePhase);
    }

    ColereBossScript Colere()
    {
        Arena(7);
        // nodes[1] is the lantern node; reaching it is what the sneeze test expects to set off the
        // fireballs.
        player.lanternNode[0] = nodes[1].gameObject;
        player.GetComponent<PlayerDeath>().shieldUp = true;
        ColereBossScript boss = Boss<ColereBossScript>(player);
        boss.anim = boss.gameObject.AddComponent<Animator>();
        boss.tete = Obj("tete", 0, 6);
        boss.allNodes = nodes;
        boss.cameraShake = cam.GetComponent<RunCameraShake>();
        // The fireball prefab is an "Attack"-tagged body; its instances are found later by the
        // "(Clone)" suffix that instantiation adds to names.
        GameObject ball = Host.Prefab(Body("fireball", 0, 0, "Attack", 0.3f));
        ball.AddComponent<FireBall>().movementSpeed = 5;
        boss.fireBall = ball;
        boss.target = player.gameObject;
        boss.playerController = player;
        boss.bossHP = 8;
        boss.fireManager = Fire();
        boss.bossEndManager = EndManager();
        boss.fxCoup = Fx();
        boss.blinker = Blinker();
        return boss;
    }

    [Fact]
    public void ColereSneezesThreeFireballsWhenThePlayerReachesTheLanternNode()
    {
        ColereBossScript boss = Colere();
        Host.Frame();
        // Stepping onto the lantern node must start the "Attack" animation and telegraph both
        // ends, nodes 0 and 6, of the seven-node row.
        DashTo(player, nodes[1]);
        Assert.Equal("Attack", boss.anim.playing);
        Assert.True(nodes[0].telegraph && nodes[6].telegraph);
        List<GameObject> balls = Host.FindAll("fireball(Clone)");
        // Five clones in all: the first three are read as the sneeze, at z angles 140, 180 and 220
        // and below y = 0, and the fourth sits above y = 40.
        Assert.Equal(5, balls.Count);
        Assert.Equal(new[] { 140f, 180f, 220f }, balls.Take(3).Select(b => (float)System.Math.Round(b.transform.eulerAngles.z)));
        Assert.True(balls.Take(3).All(b => b.transform.position.y < 0) && balls[3].transform.position.y > 40);
        Host.Run(0.7f);
        // 0.7 seconds later the end telegraph is cleared.
        Assert.False(nodes[0].telegraph);

        // Leaving and returning to the lantern node must telegraph again, so the attack repeats.
        DashTo(player, nodes[2]);
        DashTo(player, nodes[1]);
        Assert.True(nodes[0].telegraph);
    }

    [Fact]
    public void ColereGetsAngryThenFinishHimAtZeroHp()
    {
        ColereBossScript boss = Colere();
        Host.Frame();
        Swing(player);
        Swing(player);
        // With 8 HP, two hits leave 6 and the boss calm; the third hit (HP 5) makes it angry and
        // moves the fire to states[3].
        Assert.False(boss.angry);
        Swing(player);
        Assert.True(boss.angry);
        Assert.Equal(boss.fireManager.states[3], boss.fireManager.currentState);
        // Five more hits take HP from 5 to 0, and both the end manager and the player switch to
        // FinishHim.
        for (int i = 0; i < 5; i++) Swing(player);
        Assert.Equal(0, boss.bossHP);
        Assert.Equal(BossState.FinishHim, boss.bossEndManager.bossState);
        Assert.Equal(BossState.FinishHim, player.bossState);
        // An extra swing after FinishHim must leave HP at zero.
        Swing(player);
        Assert.Equal(0, boss.bossHP);
    }

    [Fact]
    public void TheHandRisesOverTheDefendedNodeAndSlamsIt()
    {
        ColereBossScript boss = Colere();
        // The hand starts at (0, 8), with a polygon collider child, guarding nodes[3].
        MainScript hand = Make<MainScript>(0, 8);
        Obj("collider", 0, 8, hand.transform).AddComponent<PolygonCollider2D>();
        hand.boss = boss;
        hand.anim = hand.gameObject.AddComponent<Animator>();
        hand.player = player.gameObject;
        hand.protectingPoint = Obj("protect", 0, 8);
        hand.playerController = player;
        hand.defendingNodes = new List<GameObject> { nodes[3].gameObject };
        Host.Frame();
        DashTo(player, nodes[1]);
        DashTo(player, nodes[2]);
        // Passing nodes 1 and 2 leaves the hand in state 0; only entering a defended node sets it
        // off.
        Assert.Equal(0, hand.state);
        DashTo(player, nodes[3]);
        Assert.True(nodes[3].telegraph);
        // Within 1.2 seconds the hand must have moved right past x = 8 and switched off the
        // slammed node.
        Host.Run(1.2f);
        Assert.True(hand.transform.position.x > 8);
        Assert.False(nodes[3].gameObject.activeSelf);
    }

}
