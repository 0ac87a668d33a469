/*
 * Base class of the tests: it resets the host and the game's static flags before each test and
 * checks afterwards that no script logged an error. It also offers builders that create and wire
 * the scenes' objects. The builders layer on one another: Obj makes a tagged object at a world
 * point, Make and Body add a component or a square box collider, and the node, player, lantern,
 * fire and dialogue builders fill the fields their scripts read. Player takes nodes from Node,
 * whose layer 9 matches the player's node mask, and Swing and DashTo drive the player through the
 * host's input and clock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

// The engine's state is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The host's part for the tests: a fresh engine, and the objects that the scenes hold, built and
/// wired as a scene would. Each test fails if a script threw.
/// </summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// Each test gets a new engine and the same starting statics: the playing state, difficulty 0,
    /// and none of the five totems held. No test sees another's leftovers.
    /// </summary>
    protected GameTest()
    {
        Host.Reset();
        GameManager.gameState = GameState.playing;
        Difficulty.difficulty = 0;
        GameControl.hasTotem1 = GameControl.hasTotem2 = GameControl.hasTotem3 = GameControl.hasTotem4 = GameControl.hasTotem5 = false;
    }

    /// <summary>
    /// Errors are turned into strings so that a failing test lists each one in its message.
    /// </summary>
    public virtual void Dispose() => Assert.Empty(Host.errors.Select(e => e.ToString()));

    /// <summary>
    /// The position is set in world space with z at 0. When a parent is given, the point is still
    /// the world point, not an offset from the parent.
    /// </summary>
    protected static GameObject Obj(string name = "o", float x = 0, float y = 0, Transform parent = null, string tag = "Untagged")
    {
        GameObject go = new GameObject(name) { tag = tag };
        if (parent != null) go.transform.parent = parent;
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    /// <summary>
    /// The object is named after the component type, so all objects made for one type share a name.
    /// </summary>
    protected static T Make<T>(float x = 0, float y = 0, string tag = "Untagged") where T : Component, new() => Obj(typeof(T).Name, x, y, null, tag).AddComponent<T>();

    /// <summary>An object with a collider of the given size, as the scenes' triggers and buttons have.</summary>
    protected static GameObject Body(string name, float x, float y, string tag = "Untagged", float size = 1, Transform parent = null)
    {
        GameObject go = Obj(name, x, y, parent, tag);
        // Node uses size 0.5, the player 0.4, its attack 1.5, and Boss 2.
        go.AddComponent<BoxCollider2D>().size = new Vector2(size, size);
        return go;
    }

    protected static Animator Anim(string name = "anim") => Obj(name).AddComponent<Animator>();
    protected static Material Blinker() => new Material();
    protected static AudioClip Clip(float length = 1) => new AudioClip { length = length };
    protected static GameObject Fx() => Host.Prefab(Obj("fx"));

    protected static Camera MainCamera(float x = 0, float y = 0)
    {
        GameObject cam = Obj("Main Camera", x, y, null, "MainCamera");
        // Obj puts z at 0, so the position is set again with z at -10. RunCameraShake is added
        // here so a shaker can be pointed at this camera.
        cam.transform.position = new Vector3(x, y, -10);
        cam.AddComponent<RunCameraShake>();
        return cam.AddComponent<Camera>();
    }

    protected static Audiomanager Audio()
    {
        Audiomanager audio = Make<Audiomanager>();
        // Music and effects get separate sources on one object, and each impact list holds a
        // single 1 s clip.
        audio.musicSource = audio.gameObject.AddComponent<AudioSource>();
        audio.effectsSource = audio.gameObject.AddComponent<AudioSource>();
        audio.impacts = new List<AudioClip> { Clip() };
        audio.impactsChair = new List<AudioClip> { Clip() };
        return audio;
    }

    protected static ParticleSystem Particles(string name, Transform parent)
    {
        GameObject go = Obj(name, 0, 0, parent);
        go.AddComponent<ParticleSystemRenderer>();
        return go.AddComponent<ParticleSystem>();
    }

    /// <summary>The lantern's fire, with sizes 1 to 3 and radii 0 to 2.</summary>
    protected static LanternFireManager Fire()
    {
        // The four particle systems and two sprites are children of the fire, and states starts as
        // an empty list that the tests later read by index.
        LanternFireManager fire = Make<LanternFireManager>();
        Transform t = fire.transform;
        fire.targetTransform = Obj("fireTarget").transform;
        fire.backPSystem = Particles("back", t);
        fire.frontPSystem = Particles("front", t);
        fire.leftBurst = Particles("left", t);
        fire.rightBurst = Particles("right", t);
        fire.bodySR = Obj("body", 0, 0, t).AddComponent<SpriteRenderer>();
        fire.squareSR = Obj("square", 0, 0, t).AddComponent<SpriteRenderer>();
        fire.minSize = fire.frontMinSize = 1;
        fire.maxSize = fire.frontMaxSize = 3;
        fire.maxRadius = fire.frontMaxRadius = 2;
        fire.states = new List<FireState>();
        return fire;
    }

    protected static Gerbe Gerbe(LanternFireManager fire)
    {
        Gerbe gerbe = Make<Gerbe>();
        gerbe.particles = Particles("gerbe", gerbe.transform);
        gerbe.target = fire.transform;
        gerbe.deactivationDelay = 0.5f;
        return gerbe;
    }

    /// <summary>
    /// Names and portraits are built from the sentences, so the three arrays have the same length,
    /// and every line is spoken by Lanterne.
    /// </summary>
    protected static Dialogue Lines(params string[] sentences) => new Dialogue
    {
        sentences = sentences,
        names = sentences.Select(_ => "Lanterne").ToArray(),
        portraits = sentences.Select(_ => new Sprite()).ToArray(),
    };

    protected static DialogueManager Dialogues(Camera cam)
    {
        DialogueManager manager = Make<DialogueManager>();
        manager.dialogueBox = Obj("box", 0, 0, manager.transform);
        // The dialogue box is a child of the manager and starts hidden.
        manager.dialogueBox.SetActive(false);
        manager.dialogueText = Obj("text").AddComponent<TextMeshPro>();
        manager.nameText = Obj("name").AddComponent<TextMeshPro>();
        manager.dialoguePortrait = Obj("portrait").AddComponent<SpriteRenderer>();
        manager.targetCamera = cam;
        return manager;
    }

    /// <summary>Clicks through a dialogue until it ends and its closing second has passed.</summary>
    protected static void ReadAll(DialogueManager manager)
    {
        // Each round clicks twice and waits 1.1 s, stopping once dialogueHasStarted is false. The
        // cap ends the loop after 50 rounds even if the dialogue never closes.
        for (int i = 0; i < 50 && manager.dialogueHasStarted; i++)
        {
            Host.Click();
            Host.Click();
            Host.Run(1.1f);
        }
    }

    protected static TransitionScreen Transition(Camera cam, DialogueManager dialogues, string loadedScene = "next")
    {
        TransitionScreen screen = Make<TransitionScreen>();
        screen.localAnim = screen.gameObject.AddComponent<Animator>();
        screen.targetCamera = cam;
        screen.dialogueManager = dialogues;
        screen.transitionText = Obj("transitionText").AddComponent<TextMeshPro>();
        screen.illustrationSR = Obj("illustration").AddComponent<SpriteRenderer>();
        screen.openingData = new TransitionScreenData { text = "Reve" };
        screen.closingData = new TransitionScreenData { text = "Suite" };
        screen.loadedScene = loadedScene;
        screen.loadingDelay = 1;
        return screen;
    }

    /// <summary>A node of the graph at a point, on layer 9, with its animators.</summary>
    protected static AvailableNodes Node(float x, float y)
    {
        // The collider is 0.5 wide and the node goes on layer 9, which the player's mask 1 << 9
        // (512) selects. The neighbour list starts empty so Link can add to it.
        AvailableNodes node = Body("node", x, y, "Untagged", 0.5f).AddComponent<AvailableNodes>();
        node.gameObject.layer = 9;
        node.anim = node.gameObject.AddComponent<Animator>();
        node.animTG = Anim("telegraph");
        node.availableNodes = new List<AvailableNodes>();
        return node;
    }

    protected static void Link(AvailableNodes a, AvailableNodes b)
    {
        // Links go both ways, and linking the same pair twice adds each node twice.
        a.availableNodes.Add(b);
        b.availableNodes.Add(a);
    }

    /// <summary>The node levels' player standing on its first node, with its attack child and cursor.</summary>
    protected static PlayerController Player(params AvailableNodes[] nodes)
    {
        // The player stands on nodes[0], so a call with no nodes fails on the index.
        GameObject go = Body("Player", nodes[0].transform.position.x, nodes[0].transform.position.y, "Player", 0.4f);
        PlayerController player = go.AddComponent<PlayerController>();
        go.AddComponent<PlayerDeath>();
        player.anim = go.AddComponent<Animator>();
        // The attack child, 1.5 wide and tagged playerAttack, follows the player and starts
        // inactive.
        player.attackObject = Body("attack", go.transform.position.x, go.transform.position.y, "playerAttack", 1.5f, go.transform);
        player.attackObject.SetActive(false);
        player.attackDuration = 0.3f;
        player.dashSpeed = 20;
        player.cursorSize = 0.1f;
        player.nodesLayer = 1 << 9;
        // nodeScripts and allNodes hold the same nodes in the same order, and the lantern node and
        // clicked node both start as the first.
        player.nodeScripts = nodes.ToList();
        player.allNodes = nodes.Select(n => n.gameObject).ToList();
        player.lanternNode = new List<GameObject> { nodes[0].gameObject };
        player.clickedNode = nodes[0].gameObject;
        player.cursorBehavior = Make<CursorBehavior>();
        player.cursorBehavior.rotator = Obj("rotator");
        player.cursorBehavior.playerTransform = go.transform;
        return player;
    }

    /// <summary>One swing of the player: the attack input, then the swing's length.</summary>
    protected static void Swing(PlayerController player)
    {
        // Press, one frame, release, then attackDuration plus 0.1 s, which is 0.4 s with the 0.3 s
        // that Player sets.
        Host.Press(player.attack);
        Host.Frame();
        Host.Release(player.attack);
        Host.Run(player.attackDuration + 0.1f);
    }

    protected static void DashTo(PlayerController player, AvailableNodes node)
    {
        // Moves the mouse onto the node and clicks, leaving one second for the dash at dashSpeed
        // 20.
        Host.MouseTo(node.transform.position);
        Host.Click();
        Host.Run(1);
    }

    /// <summary>A boss's trigger that the player's swing meets.</summary>
    protected static T Boss<T>(PlayerController player) where T : Component, new()
    {
        // The boss body has a size 2 collider tagged Enemy, placed at the player's position at the
        // time of the call.
        GameObject go = Body(typeof(T).Name, player.transform.position.x, player.transform.position.y, "Enemy", 2);
        return go.AddComponent<T>();
    }

    /// <summary>The lantern with its graphics, follow point, starting node and the scene's fire.</summary>
    protected static LanternBehavior Lantern(PlayerController player, DialogueManager dialogues, LanternState state, float x, float y)
    {
        Fire();
        LanternBehavior lantern = Body("lantern", x, y, "Untagged", 1).AddComponent<LanternBehavior>();
        lantern.gameObject.AddComponent<Animator>();
        lantern.localSR = lantern.gameObject.AddComponent<SpriteRenderer>();
        lantern.state = state;
        // Shadow and graphics start at the lantern's point. The follow point sits at world (1, 1)
        // under a rotator that is a child of the player.
        lantern.shadowTranform = Obj("shadow", x, y, lantern.transform).transform;
        lantern.graphicsTransform = Obj("graphics", x, y, lantern.transform).transform;
        lantern.positionRotatorTransform = Obj("rotator", 0, 0, player.transform).transform;
        lantern.positionTransform = Obj("followPoint", 1, 1, lantern.positionRotatorTransform).transform;
        lantern.playerTransform = player.transform;
        lantern.player = player.gameObject;
        lantern.cursor = player.cursorBehavior;
        lantern.dialogueManager = dialogues;
        // The starting node is built at (0, -3) and serves as its own player point.
        StartingNode start = Make<StartingNode>(0, -3);
        start.playerTransform = player.transform;
        start.playerPoint = start.transform;
        start.dialogueManager = dialogues;
        start.playerSmoothness = 10;
        lantern.startingNode = start.gameObject;
        return lantern;
    }

    protected static BossEndCinematicManager EndManager()
    {
        BossEndCinematicManager end = Make<BossEndCinematicManager>();
        // An end delay of 100 s is far longer than any host run in these tests.
        end.endDelay = 100;
        return end;
    }
}
