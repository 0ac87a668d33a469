using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

public class RunTests : GameTest
{
    /// <summary>
    /// The hitbox is a one-unit child one unit above the runner and starts inactive. An attack
    /// switches it on for 0.2 s, which is the attackDuration.
    /// </summary>
    static RunController Runner()
    {
        GameObject go = Body("runner", 0, 0, "player", 0.5f);
        go.AddComponent<Rigidbody2D>().gravityScale = 0;
        go.AddComponent<Animator>();
        RunController run = go.AddComponent<RunController>();
        run.speed = 5;
        run.dashSpeed = 20;
        run.dashDuration = 0.1f;
        RunPlayerDamage damage = go.AddComponent<RunPlayerDamage>();
        damage.attackDuration = 0.2f;
        damage.hitbox = Body("hitbox", 0, 1, "Untagged", 1, go.transform);
        damage.hitbox.AddComponent<RunAttackDetection>();
        damage.hitbox.SetActive(false);
        return run;
    }

    [Fact]
    public void TheRunPlayerMovesDashesAndItsAttackDamagesWhatItMeets()
    {
        RunController run = Runner();
        // Both the enemy and the crate lie within reach of the raised hitbox, so one attack kills
        // the enemy and takes the crate from 2 hp to 1.
        RunEnemyScript enemy = Body("enemy", 0, 1.5f, "Enemy").AddComponent<RunEnemyScript>();
        RunDestructibleScript crate = Body("crate", 0.5f, 1.5f, "Destructible").AddComponent<RunDestructibleScript>();
        crate.hp = 2;
        Host.Frame();
        Host.Press(KeyCode.Mouse0);
        Host.Frame();
        Host.Release(KeyCode.Mouse0);
        Host.Run(0.3f);
        Assert.True(enemy == null);
        Assert.Equal(1, crate.hp);

        Host.Press(KeyCode.D);
        Host.Run(1);
        // At speed 5, one second of holding D covers about 5 units. The 0.1 s dash at speed 20
        // then adds 2 more, to about 7.
        Assert.Equal(5, run.transform.position.x, 0);
        Host.Press(KeyCode.Space);
        Host.Run(0.1f);
        Host.Release(KeyCode.D);
        Host.Frame();
        Assert.Equal(7, run.transform.position.x, 0);

        // While paused, holding Z must not move the runner, and the animator's Blend is forced to
        // pausedBlend.
        GameManager.gameState = GameState.paused;
        run.pausedBlend = 0.5f;
        Host.Press(KeyCode.Z);
        Host.Run(0.5f);
        Assert.Equal(0, run.transform.position.y, 2);
        Assert.Equal(0.5f, run.GetComponent<Animator>().GetFloat("Blend"));
    }

    [Fact]
    public void TheBossTriggerFreezesThePlayerShowsTheBossAndPushesThePlayerLater()
    {
        RunController run = Runner();
        RunCinematiqueBoss cinematic = Body("bossTrigger", 0, 2).AddComponent<RunCinematiqueBoss>();
        cinematic.boss = Obj("boss");
        cinematic.boss.SetActive(false);
        cinematic.wakingSpeed = 100;
        Host.Press(KeyCode.Z);
        // At speed 5 the runner covers about 1.5 units in 0.3 s, enough for its half-unit body to
        // enter the trigger at (0, 2).
        Host.Run(0.3f);
        Assert.True(cinematic.boss.activeSelf);
        Assert.False(run.canDash || run.GetComponent<RunPlayerDamage>().canAttack);
        float y = run.transform.position.y;
        // The runner must stay frozen for four seconds. After about 1.1 s more it is pushed upward
        // faster than 1 unit per second.
        Host.Run(4);
        Assert.Equal(y, run.transform.position.y);
        Host.Run(1.1f);
        Assert.True(run.GetComponent<Rigidbody2D>().velocity.y > 1);
    }

    [Fact]
    public void TheCrushingFistPullsThePlayerBackAndShakesByDistance()
    {
        Camera cam = MainCamera();
        RunController run = Runner();
        // The feet are a small child collider tagged Player, under the runner.
        Obj("feet", 0, 0, run.transform, "Player").AddComponent<BoxCollider2D>().size = new Vector2(0.3f, 0.3f);
        FistBehavior fist = Body("fist", 0, 3, "Untagged", 1).AddComponent<FistBehavior>();
        fist.startingPoint = Obj("start", 0, -2).transform;
        fist.playerRb = run.GetComponent<Rigidbody2D>();
        fist.wallCollider = Body("wall", 0, -1).GetComponent<BoxCollider2D>();
        fist.thisCollider = fist.GetComponent<BoxCollider2D>();
        fist.anim = fist.gameObject.AddComponent<Animator>();
        fist.delay = 0.5f;
        fist.playerSpeed = 0.2f;
        fist.minDistance = 5;
        fist.maxShake = 1;
        fist.distanceMultiplier = 0.1f;
        fist.shakeDuration = 0.2f;
        DestroyIfCollideOnStart rubble = Body("rubble", 0, 0.2f).AddComponent<DestroyIfCollideOnStart>();
        GameObject keeps = Body("keeps", 9, 9);
        keeps.AddComponent<DestroyIfCollideOnStart>();
        Host.Frame();
        Assert.Equal(0, fist.anim.speed);
        // The fist starts 3 units from the runner, and 0.7 matches maxShake 1 minus 0.1 × 3.
        Assert.Equal(0.7f, fist.shakeForce, 2);
        Host.Run(0.5f);
        Assert.Equal(1, fist.anim.speed);
        // Rubble overlapping something at start is destroyed. The far-off body survives, but its
        // DestroyIfCollideOnStart component is removed.
        Assert.True(rubble == null && keeps != null && keeps.GetComponent<DestroyIfCollideOnStart>() == null);

        // Dropping the fist on the runner turns the wall collider off. Within 0.5 s it is back on,
        // and the runner has been pulled to the starting point's y of -2.
        fist.transform.position = Vector3.zero;
        Host.Frame();
        Host.Frame();
        Assert.False(fist.wallCollider.enabled);
        Host.Run(0.5f);
        Assert.True(fist.wallCollider.enabled);
        Assert.Equal(-2, run.transform.position.y, 1);
    }

    [Fact]
    public void TutorialTextsFadeByDistanceAndTheBossTextWaitsForTheNode()
    {
        Camera cam = MainCamera();
        Transform player = Obj("player", 0, 0).transform;
        TutorialText Text(bool boss)
        {
            TutorialText text = Make<TutorialText>(3.5f, 0);
            text.gameObject.AddComponent<TextMeshPro>().color = new Color(1, 1, 1, 0);
            text.color = Color.white;
            text.playerTransform = player;
            text.distanceMultiplier = 1;
            text.isBossText = boss;
            text.bossCinematic = Make<BossCinematicManager>();
            text.bossCinematic.enabled = false;
            text.startingNode = Make<StartingNode>();
            text.startingNode.enabled = false;
            text.dialogueManager = Dialogues(cam);
            return text;
        }
        TutorialText tip = Text(false), bossTip = Text(true);
        Host.Run(3);
        // At this distance the visible tip settles near alpha 0.5. The boss tip stays hidden until
        // the cinematic waits for a node.
        Assert.Equal(0.5f, tip.GetComponent<TextMeshPro>().color.a, 2);
        Assert.Equal(0, bossTip.GetComponent<TextMeshPro>().color.a);
        bossTip.bossCinematic.isWaitingForNode = true;
        Host.Run(3);
        Assert.Equal(0.5f, bossTip.GetComponent<TextMeshPro>().color.a, 2);

        // Pausing hides the plain tip at once, and the starting node waiting for the player brings
        // it back.
        GameManager.gameState = GameState.paused;
        Host.Frame();
        Assert.Equal(0, tip.GetComponent<TextMeshPro>().color.a);
        tip.startingNode.isWaitingForPlayer = true;
        Host.Run(3);
        Assert.Equal(0.5f, tip.GetComponent<TextMeshPro>().color.a, 2);
    }

    [Fact]
    public void TheGoldenTotemLightsItsTotemsInTurnThenUnburies()
    {
        MainCamera();
        GoldenTotem golden = Make<GoldenTotem>(5, 0);
        golden.gameObject.AddComponent<Animator>();
        golden.triggerDistance = 2;
        golden.playerTransform = Obj("player", 0, 0).transform;
        Animator[] totems = Enumerable.Range(0, 5).Select(_ => Anim("totem")).ToArray();
        golden.totem1Anim = totems[0];
        golden.totem2Anim = totems[1];
        golden.totem3Anim = totems[2];
        golden.totem4Anim = totems[3];
        golden.totem5Anim = totems[4];
        golden.shake = Camera.main.GetComponent<RunCameraShake>();
        // At 5 units the player is beyond triggerDistance 2, so nothing lights. Moving to (4, 0)
        // brings the distance down to 1.
        Host.Run(1);
        Assert.False(totems[0].GetBool("isLit"));
        golden.playerTransform.position = new Vector3(4, 0, 0);
        Host.Frame();
        Assert.True(totems[0].GetBool("isLit") && !totems[1].GetBool("isLit"));
        // The totems light in turn about 0.5 s apart, and once all five are lit the golden totem
        // unburies and the camera is shaken off its rest position.
        Host.Run(0.5f);
        Assert.True(totems[1].GetBool("isLit") && !totems[2].GetBool("isLit"));
        Host.Run(2);
        Assert.True(totems[4].GetBool("isLit") && golden.GetComponent<Animator>().GetBool("unbury"));
        Assert.NotEqual(new Vector3(0, 0, -10), Camera.main.transform.position);
    }

    [Fact]
    public void ThePresentationStepsBossesAndSlidesAndPlaysItsMusic()
    {
        MainCamera();
        Audio();
        PlayerController player = Player(Node(0, 0));
        BossesPrez prez = Make<BossesPrez>();
        prez.bosses = new List<GameObject> { Obj("b0"), Obj("b1") };
        prez.bosses[1].SetActive(false);
        GongPrezScript gong = Body("gong", 0, 0).AddComponent<GongPrezScript>();
        gong.gameObject.AddComponent<Animator>();
        gong.player = player;
        gong.blinker = Blinker();
        gong.presentationGameObjects = Enumerable.Range(0, 3).Select(i => Obj("slide" + i)).ToList();
        PrezManager music = Make<PrezManager>();
        music.music = Clip();
        prezAnim anim = Make<prezAnim>();
        anim.gameObject.AddComponent<Animator>();
        Host.Frame();
        Assert.Equal(music.music, Audiomanager.audioManager.musicSource.clip);
        // Two Space taps step the boss index from 0 to 1, showing the second boss and hiding the
        // first.
        for (int i = 0; i < 2; i++)
        {
            Host.Press(KeyCode.Space);
            Host.Frame();
            Host.Release(KeyCode.Space);
            Host.Frame();
        }
        Assert.Equal(1, prez.indexBoss);
        Assert.True(prez.bosses[1].activeSelf && !prez.bosses[0].activeSelf);

        // The first swing moves the gong's deroulement to 2, shows the second slide and plays one
        // sound. Two more swings break the gong and show the third slide.
        Swing(player);
        Assert.Equal(2, gong.deroulement);
        Assert.True(gong.presentationGameObjects[1].activeSelf && !gong.presentationGameObjects[0].activeSelf);
        Assert.Single(Audiomanager.audioManager.effectsSource.oneShots);
        Swing(player);
        Swing(player);
        Assert.True(gong.broken && gong.presentationGameObjects[2].activeSelf);
        Host.Run(3);
        Assert.True(anim.GetComponent<Animator>().GetBool("Renai") && anim.GetComponent<Animator>().GetBool("New Trigger"));
    }
}
