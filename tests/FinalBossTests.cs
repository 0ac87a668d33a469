/*
 * Fights the boss encounters: the depression fragments with the laser that opens them, the blocks
 * that pull meditation objects, the Rennai tutorial, the four-phase final Rennai and the chainsaw
 * supervisor. Depression, Laser, Tuto and Final build each encounter's objects and wire their
 * fields. The tests then drive them with Swing, DashTo, SendMessage and timed Host runs, and read
 * hit points, phases, animator flags, fire states and the active scene. Most assertions rest on
 * the exact timings set in these helpers, such as cooldowns, charge times and delays.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public partial class BossTests
{
    /// <summary>
    /// Builds the depression boss with 2 hit points and one fragment, tagged Enemy on layer 16,
    /// both at (1, 0). The fragment comes back through out so a test can drive it and its father
    /// together.
    /// </summary>
    DepressionFocusPlayer Depression(out DepressionBossFragment fragment)
    {
        Arena(2);
        DepressionFocusPlayer focus = Make<DepressionFocusPlayer>(1, 0);
        focus.gameObject.AddComponent<Rigidbody2D>();
        focus.player = player.gameObject;
        focus.bossEndManager = EndManager();
        focus.fireManager = Fire();
        focus.bossHP = 2;
        fragment = Body("fragment", 1, 0, "Enemy").AddComponent<DepressionBossFragment>();
        fragment.gameObject.layer = 16;
        fragment.bossFather = focus.gameObject;
        fragment.coolDown = 3;
        fragment.repulsionZone = Fx();
        fragment.particleDeath = Fx();
        fragment.repulsionScale = 2;
        fragment.hitSoundComp = fragment.gameObject.AddComponent<SoundPlayerBossPart>();
        fragment.hitSoundComp.hitLaser = Clip(0.5f);
        fragment.body = fragment.gameObject.AddComponent<Rigidbody2D>();
        fragment.anim = fragment.gameObject.AddComponent<Animator>();
        fragment.player = player.gameObject;
        return focus;
    }

    /// <summary>
    /// A laser at x whose box collider starts disabled, with its pivot at (10, 0).
    /// </summary>
    LaserScript Laser(float x)
    {
        LaserScript laser = Body("laser", x, 0).AddComponent<LaserScript>();
        laser.anim = laser.gameObject.AddComponent<Animator>();
        laser.hitbox = laser.GetComponent<BoxCollider2D>();
        laser.hitbox.enabled = false;
        laser.laserPivot = Obj("pivot", 10, 0);
        laser.player = player.gameObject;
        return laser;
    }

    [Fact]
    public void DepressionFragmentsDieOnlyWhileTheLaserLeftThemOpenAndLowerTheBossHp()
    {
        DepressionFocusPlayer focus = Depression(out DepressionBossFragment fragment);
        Host.Frame();
        Swing(player);
        // Before any laser hit, the swing must leave the fragment alive. The check uses Unity's
        // overloaded equality, which is what reports a destroyed object as null.
        Assert.True(fragment != null);

        LaserScript laser = Laser(1);
        // After Starter is sent and 0.5 s pass, the fragment must be hit by the laser, marked
        // Vulnerable, and have played exactly one sound.
        laser.gameObject.SendMessage("Starter");
        Host.Run(0.5f);
        Assert.True(fragment.hitByLaser);
        Assert.True(fragment.anim.GetBool("Vulnerable"));
        Assert.Single(Audiomanager.audioManager.effectsSource.oneShots);
        // Now the swing kills the fragment, taking the boss from 2 to 1 hit point and the fire to
        // its second state.
        Swing(player);
        Assert.True(fragment == null);
        Assert.Equal(1, focus.bossHP);
        Assert.Equal(focus.fireManager.states[1], focus.fireManager.currentState);

        // The last hit point is taken directly, and at 0 the end manager must switch to FinishHim.
        focus.TakeDamage();
        Assert.Equal(BossState.FinishHim, focus.bossEndManager.bossState);
    }

    [Fact]
    public void AFragmentClosesAgainAfterItsWindowAndLaserHitTouchesOneTargetAShot()
    {
        DepressionFocusPlayer focus = Depression(out DepressionBossFragment fragment);
        // With difficulty 1 and a slow fragment, the fragment is expected still at x 1 after 0.1
        // s, even with its father at x 5.
        Difficulty.difficulty = 1;
        fragment.moveSpeed = 0.05f;
        focus.transform.position = new Vector3(5, 0, 0);
        Host.Run(0.1f);
        Assert.Equal(1, fragment.transform.position.x);
        focus.transform.position = fragment.transform.position;
        // A LaserHit body placed on the fragment must switch itself off after one frame and leave
        // the fragment marked as hit by the laser.
        LaserHit shot = Body("shot", 1, 0).AddComponent<LaserHit>();
        Host.Frame();
        Assert.False(shot.gameObject.activeSelf);
        Assert.True(fragment.hitByLaser);
        // BossTakeDamage sent as a message must play the hit sound once.
        fragment.gameObject.SendMessage("BossTakeDamage");
        Assert.Single(Audiomanager.audioManager.effectsSource.oneShots);
        // 4.1 s is past the 3 s coolDown set in Depression. The fragment must have closed, so the
        // swing leaves the boss at 2.
        Host.Run(4.1f);
        Assert.False(fragment.hitByLaser);
        Swing(player);
        Assert.Equal(2, focus.bossHP);
        focus.transform.position = new Vector3(5, 0, 0);
        Host.Frame();
        // With the father back at x 5, one frame must move the fragment from 1 to 1.06, checked to
        // three decimals.
        Assert.Equal(1.06f, fragment.transform.position.x, 3);
    }

    [Fact]
    public void BlocksPullMeditationObjectsWithoutGravity()
    {
        // A size 4 block collider covers the stone at the origin. Within 0.2 s the stone must
        // reach the target at (1, 1) with gravity off, and a velocity of 50 must be cancelled
        // within two frames.
        BlocksObjects blocks = Body("blocks", 0, 0, "Untagged", 4).AddComponent<BlocksObjects>();
        blocks.target = Obj("target", 1, 1).transform;
        GameObject stone = Body("stone", 0, 0, "MeditationObject");
        Rigidbody2D body = stone.AddComponent<Rigidbody2D>();
        Host.Run(0.2f);
        Assert.Equal(new Vector3(1, 1, 0), stone.transform.position);
        Assert.Equal(0, body.gravityScale);
        body.velocity = new Vector2(50, 0);
        Host.Frame();
        Host.Frame();
        Assert.Equal(Vector2.zero, body.velocity);
    }

    /// <summary>
    /// Builds the tutorial Rennai with 3 hit points, a 0.5 s rhythm and charge for each attack, and
    /// Trig1 on the fourth node.
    /// </summary>
    RennaiTutoBossFight Tuto()
    {
        Arena(4);
        RennaiTutoBossFight boss = Boss<RennaiTutoBossFight>(player);
        boss.blinker = Blinker();
        boss.allNodes = nodes;
        boss.bossEndManager = EndManager();
        boss.fireManager = Fire();
        boss.gerbe = Gerbe(boss.fireManager);
        boss.bossHP = 3;
        boss.target = boss.player = player.gameObject;
        foreach (string zone in new[] { "attack1Zone", "attack2Zone", "attack3Zone" })
        {
            GameObject go = Obj(zone);
            go.AddComponent<SpriteRenderer>();
            // The zone fields are set by name through reflection. GetField(string) finds only
            // public fields, and a name with no match returns null, so SetValue would throw a
            // NullReferenceException.
            typeof(RennaiTutoBossFight).GetField(zone).SetValue(boss, go);
        }
        boss.attack1Rythm = boss.attack2Rythm = boss.attack3Rythm = 0.5f;
        boss.attack1Charge = boss.attack2Charge = boss.attack3Charge = 0.5f;
        boss.Trig1 = nodes[3].gameObject;
        boss.attack3Pivot = Obj("pivot3");
        boss.target1 = Obj("target1", 5, 5);
        boss.target2 = Obj("target2", -5, 5);
        boss.bossAnimator = Anim("rennai");
        boss.audioSource = boss.gameObject.AddComponent<AudioSource>();
        return boss;
    }

    [Fact]
    public void RennaiTutoTelegraphsThenStrikesAfterTheFirstHitAndEndsOnTheLanternNode()
    {
        RennaiTutoBossFight boss = Tuto();
        // The lantern node becomes the second node, and Trig3 the player's own node.
        player.lanternNode[0] = nodes[1].gameObject;
        boss.Trig3 = nodes[0].gameObject;
        // Before the first hit the boss must stay idle: no zone after a frame, and no AtkSimple
        // after 3 s.
        Host.Frame();
        Assert.False(boss.attack1Zone.activeSelf);
        Host.Run(3);
        Assert.False(boss.bossAnimator.GetBool("AtkSimple"));

        Swing(player);
        // 1.2 s after the first hit, attack 3 is charging: attackNB is 3, the animator has
        // AtkSimple and Blend 1, the zone is at alpha 0.3, and nodes 0 and 3 are telegraphed.
        Host.Run(1.2f);
        Assert.Equal(3, boss.attackNB);
        Assert.True(boss.bossAnimator.GetBool("AtkSimple"));
        Assert.Equal(0.3f, boss.attack3Zone.GetComponent<SpriteRenderer>().color.a);
        Assert.True(nodes[0].telegraph && nodes[3].telegraph);
        Assert.Equal(1, boss.bossAnimator.GetFloat("Blend"));
        // After the 0.5 s charge, attackNB is back to 0 with LanceAtk set and the zone
        // transparent. 0.3 s later the zone and telegraph are off, and 1.5 s later attackNB is 2.
        Host.Run(0.5f);
        Assert.Equal(0, boss.attackNB);
        Assert.True(boss.bossAnimator.GetBool("LanceAtk"));
        Assert.Equal(0, boss.attack3Zone.GetComponent<SpriteRenderer>().color.a);
        Host.Run(0.3f);
        Assert.False(boss.attack3Zone.activeSelf || nodes[0].telegraph);
        Host.Run(1.5f);
        Assert.Equal(2, boss.attackNB);

        // The second and third hits move the fire to its third state and then, at 0 hit points,
        // set FinishHim and mort.
        Swing(player);
        Assert.Equal(boss.fireManager.states[2], boss.fireManager.currentState);
        Swing(player);
        Assert.Equal(BossState.FinishHim, boss.bossEndManager.bossState);
        Assert.True(boss.mort);
        Host.Run(3);
        Assert.Equal(0, boss.attackNB);
        // No assertion follows the dash, but Dispose still fails the test if it raised a script
        // error.
        DashTo(player, nodes[1]);
    }

    [Fact]
    public void RennaiTutoWaitsWhilePausedAndTrig1DrawsTheFirstAttack()
    {
        RennaiTutoBossFight boss = Tuto();
        Host.Frame();
        DashTo(player, nodes[1]);
        DashTo(player, nodes[2]);
        DashTo(player, nodes[3]);
        // The boss body is moved onto the fourth node, where the player now stands, so the swing
        // reaches it.
        boss.transform.position = nodes[3].transform.position;
        Swing(player);
        // While paused for 2 s no attack may start. 1.1 s after resuming, attack 1 must start, and
        // 0.5 s later nodes 1 and 2 must be telegraphed.
        GameManager.gameState = GameState.paused;
        Host.Run(2);
        Assert.Equal(0, boss.attackNB);
        GameManager.gameState = GameState.playing;
        Host.Run(1.1f);
        Assert.Equal(1, boss.attackNB);
        Host.Run(0.5f);
        Assert.True(nodes[1].telegraph && nodes[2].telegraph);
    }

    /// <summary>
    /// Builds the final Rennai with 10 hit points and phase thresholds 9, 7, 5 and 3. It has four
    /// hidden phase objects, four door animators and four node lists, a lantern of six flames
    /// capped at 2, and one hidden pawn. Its end manager has a 2 s delay and a transition with a 1
    /// s loading delay into Credits.
    /// </summary>
    Rennai3 Final()
    {
        Arena(3);
        Rennai3 boss = Boss<Rennai3>(player);
        boss.anim = boss.gameObject.AddComponent<Animator>();
        boss.doorAnims = Enumerable.Range(0, 4).Select(_ => Anim("door")).ToList();
        boss.allDisponiblesNodes = nodes.Select(n => n.gameObject).ToList();
        boss.nodes1 = new List<GameObject> { Obj("n1") };
        boss.nodes2 = new List<GameObject> { Obj("n2") };
        boss.nodes3 = new List<GameObject> { Obj("n3") };
        boss.nodes4 = new List<GameObject> { Obj("n4") };
        EndManager end = Make<EndManager>();
        end.endDelay = 2;
        end.transitionScreen = Transition(cam, Dialogues(cam), "Credits");
        boss.endManager = end;
        boss.rennaiDeath = Obj("death");
        boss.rennaiDeath.SetActive(false);
        boss.blinker = Blinker();
        boss.bossHP = 10;
        boss.deni = Obj("deni");
        boss.colere = Obj("colere");
        boss.marchandage = Obj("marchandage");
        boss.depression = Obj("depression");
        foreach (GameObject phase in new[] { boss.deni, boss.colere, boss.marchandage, boss.depression }) phase.SetActive(false);
        boss.hpDeni = 9;
        boss.hpColere = 7;
        boss.hpMarchandage = 5;
        boss.hpDepression = 3;
        boss.playerControl = player;
        boss.lantern = Make<LanternFantomeScript>();
        boss.lantern.flames = Enumerable.Range(0, 6).Select(_ => Obj("flame")).ToList();
        boss.lantern.lanternMax = 2;
        boss.Pawns = new List<GameObject> { Obj("pawn") };
        boss.Pawns[0].SetActive(false);
        return boss;
    }

    [Fact]
    public void RennaiFinalOpensEachPhaseAndEndsTheGameAtZeroHp()
    {
        Rennai3 boss = Final();
        GameObject pawn = boss.Pawns[0];
        Host.Frame();
        // On the first frame attack1 starts, the first phase's nodes are hidden, and exactly
        // lanternMax, 2, flames are lit.
        Assert.True(boss.anim.GetBool("attack1"));
        Assert.False(boss.nodes1[0].activeSelf);
        Assert.Equal(2, boss.lantern.flames.Count(f => f.activeSelf));

        // Each pair of swings here moves one phase and shows that phase's object, nodes and door.
        // Phase 2 lights four flames, and phase 3 raises lanternMax to 6 and shows the pawn within
        // 3 s.
        Swing(player);
        Swing(player);
        Assert.Equal(1, boss.phase);
        Assert.True(boss.deni.activeSelf && boss.nodes1[0].activeSelf && boss.doorAnims[0].GetBool("open"));
        Swing(player);
        Swing(player);
        Assert.Equal(2, boss.phase);
        Assert.Equal(4, boss.lantern.flames.Count(f => f.activeSelf));
        Swing(player);
        Swing(player);
        Assert.Equal(3, boss.phase);
        Assert.True(boss.marchandage.activeSelf && boss.lantern.lanternMax == 6);
        Host.Run(3);
        Assert.True(pawn.activeSelf);
        Swing(player);
        Swing(player);
        Assert.Equal(4, boss.phase);
        Assert.True(boss.depression.activeSelf && boss.doorAnims[3].GetBool("open"));

        // Four more swings bring the boss to 0. The player, the depression object and the first
        // arena node go inactive, the death object shows, and the game pauses.
        Swing(player);
        Swing(player);
        Swing(player);
        Swing(player);
        Assert.Equal(0, boss.bossHP);
        Assert.False(player.gameObject.activeSelf || boss.depression.activeSelf || nodes[0].gameObject.activeSelf);
        Assert.True(boss.rennaiDeath.activeSelf);
        Assert.Equal(GameState.paused, GameManager.gameState);
        // 2.1 s covers the 2 s endDelay, after which the boss is off. 1.1 s more covers the 1 s
        // loadingDelay before Credits is the active scene.
        Host.Run(2.1f);
        Assert.False(boss.gameObject.activeSelf);
        Host.Run(1.1f);
        Assert.Equal("Credits", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void RennaiFinalAdvancesOnePhaseAHitEvenPastTwoThresholds()
    {
        Rennai3 boss = Final();
        // With hpColere equal to hpDeni, both thresholds sit at 9, yet the phase must rise by one
        // only.
        boss.hpColere = 9;
        Host.Frame();
        Swing(player);
        Swing(player);
        Assert.Equal(1, boss.phase);
        // With invincible set, the third swing must still lower the hit points to 8 and advance to
        // phase 2.
        boss.invincible = true;
        Swing(player);
        Assert.Equal(8, boss.bossHP);
        Assert.Equal(2, boss.phase);
    }

    [Fact]
    public void TheSupervisorShootsMovesBetweenItsPointsAndLoadsTheRunAtZeroHp()
    {
        // Attack and move cooldowns are 1 s. By 1.6 s one clone, named saw(Clone) by Instantiate,
        // must exist, turned to 180 degrees at one decimal place, with the boss at Move1 (4, 0).
        // 1.5 s later the boss is at Move2 (-4, 0) with three saws out.
        Arena(1);
        SupervisorChainSaw boss = Boss<SupervisorChainSaw>(player);
        boss.target = player.gameObject;
        boss.bossHP = 2;
        boss.atkCD = 1;
        boss.MovementsCD = 1;
        boss.projectile = Host.Prefab(Obj("saw"));
        boss.Move1 = Obj("m1", 4, 0);
        boss.Move2 = Obj("m2", -4, 0);
        boss.Move3 = Obj("m3", 0, 0);
        Host.Run(1.6f);
        Assert.Single(Host.FindAll("saw(Clone)"));
        Assert.Equal(180, Host.FindAll("saw(Clone)")[0].transform.eulerAngles.z, 1);
        Assert.True(boss.transform.position.x > 3.9f);
        Host.Run(1.5f);
        Assert.True(boss.transform.position.x < -3.9f);
        Assert.Equal(3, Host.FindAll("saw(Clone)").Count);

        // The boss is moved onto the player, and two swings spend its 2 hit points. One more frame
        // sets BossDead on the player and makes 0_3_Run the active scene.
        boss.transform.position = player.transform.position;
        Swing(player);
        Swing(player);
        Host.Frame();
        Assert.Equal(BossState.BossDead, player.bossState);
        Assert.Equal("0_3_Run", SceneManager.GetActiveScene().name);
    }
}
