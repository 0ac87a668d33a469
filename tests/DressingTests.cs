/*
 * Checks the scene dressing scripts: sorting orders of props, players and lantern crystals, the
 * parallax landscape, the drifting cloud, and cue-driven effects such as glyphs, intentions,
 * blinks, bloom and camera shake. Each test builds its objects with the GameTest helpers and the
 * Sprite helper below, and lets the host run one frame. It then asserts on renderer and animator
 * state, presses keys or moves the camera, and runs the host on for a fraction of a second. The
 * asserted sorting orders and positions are exact values.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

public class DressingTests : GameTest
{
    /// <summary>
    /// Builds a T at (x, y) with a child named sprite that carries the SpriteRenderer, so the tests
    /// read the sorted order through GetComponentInChildren rather than from the script's own
    /// object.
    /// </summary>
    static T Sprite<T>(float x, float y) where T : MonoBehaviour, new()
    {
        T script = Make<T>(x, y);
        Obj("sprite", x, y, script.transform).AddComponent<SpriteRenderer>();
        return script;
    }

    [Fact]
    public void PropsAndPlayersSortByHeightAndTheLandscapeFollowsTheCamera()
    {
        PropsSorting prop = Sprite<PropsSorting>(0, 2.34f);
        prop.reduction = 1;
        Obj("smoke", 0, 0, prop.transform).AddComponent<ParticleSystemRenderer>();
        PlayerGraphicsSorting player = Sprite<PlayerGraphicsSorting>(0, -1.5f);
        player.offset = 2;
        Transform cam = Obj("cam").transform;
        ParalaxPaysage paysage = Make<ParalaxPaysage>(1, 1);
        paysage.referencePoint = Obj("reference").transform;
        paysage.cameraPos = cam;
        Nuages cloud = Make<Nuages>(0, 5);
        cloud.startPoint = Obj("cloudStart", 0, 5).transform;
        cloud.endPoint = Obj("cloudEnd", 0.5f, 5).transform;
        cloud.speed = 0.1f;
        LanternCrystals crystals = Make<LanternCrystals>();
        crystals.anims = new List<Animator> { Anim("c1"), Anim("c2") };
        crystals.srs = new List<SpriteRenderer> { crystals.gameObject.AddComponent<SpriteRenderer>() };
        crystals.lanternSR = Obj("lanternSR").AddComponent<SpriteRenderer>();
        crystals.lanternSR.sortingLayerName = "LanternFront";
        crystals.lanternSR.sortingOrder = 4;
        crystals.hasCrystal2 = true;
        Host.Frame();
        // With reduction 1, the prop at y 2.34 is expected at -24, and its child particle renderer
        // one lower at -25, so the smoke draws behind the sprite.
        Assert.Equal(-24, prop.GetComponentInChildren<SpriteRenderer>().sortingOrder);
        Assert.Equal(-25, prop.GetComponentInChildren<ParticleSystemRenderer>().sortingOrder);
        // The player at y -1.5 with offset 2 is expected at order 17.
        Assert.Equal(17, player.GetComponentInChildren<SpriteRenderer>().sortingOrder);
        // With hasCrystal2 set, only the second crystal's animator shows. The crystal sprite takes
        // the lantern's LanternFront layer and sits one order above its 4, at 5.
        Assert.True(crystals.anims[1].GetBool("isVisible") && !crystals.anims[0].GetBool("isVisible"));
        Assert.Equal(5, crystals.srs[0].sortingOrder);
        Assert.Equal("LanternFront", crystals.srs[0].sortingLayerName);
        // Index 5 is past both animators. Dispose fails the test on any logged script error, so
        // this call must pass without one before index 0 starts the first crystal's appear
        // animation.
        crystals.LightCrystal(5);
        crystals.LightCrystal(0);
        Assert.True(crystals.anims[0].GetBool("appear"));

        // The camera moves 10 on x while the reference point stays at the origin. The landscape,
        // built at (1, 1), is expected to end at (3, 1, 0), having moved on x only.
        cam.position = new Vector3(10, 0, 0);
        Host.Run(0.2f);
        Assert.Equal(new Vector3(3, 1, 0), paysage.transform.position);
        // After 0.2 s at speed 0.1, the cloud that started at (0, 5) must still be short of the
        // end point's x of 0.5.
        Assert.True(cloud.transform.position.x < 0.5f);
    }

    [Fact]
    public void EffectsTriggerOnTheirCuesAndShakesComeBackToTheirPlace()
    {
        // The camera rests at (4, 0, -10), and MainCamera gives it the RunCameraShake that the
        // shaker below is pointed at.
        Camera cam = MainCamera(4);
        GlypheBehavior glyphe = Make<GlypheBehavior>();
        glyphe.gameObject.AddComponent<Animator>();
        glyphe.isLit = true;
        IntentionElement intention = Make<IntentionElement>();
        intention.gameObject.AddComponent<Animator>();
        intention.key = KeyCode.E;
        // The squirrel and the intention both sit at the origin, where the Player-tagged body is
        // added later.
        Ecureuil squirrel = Body("squirrel", 0, 0).AddComponent<Ecureuil>();
        squirrel.anim = Anim("squirrel");
        MortFondScript mortFond = Make<MortFondScript>();
        Obj("bg", 0, 0, mortFond.transform).AddComponent<Animator>();
        Blink blink = Make<Blink>();
        blink.gameObject.AddComponent<SpriteRenderer>();
        // After the first frame, the camera's profile must have bloom off. EnableBloom must then
        // copy bloomStartingValue 4 into the radius of the behaviour's own bloomProfile.
        CameraCinematicBehavior bloom = cam.gameObject.AddComponent<CameraCinematicBehavior>();
        cam.gameObject.AddComponent<PostProcessingBehaviour>().profile = new PostProcessingProfile();
        bloom.bloomStartingValue = 4;
        ScreenShakeScript shaker = Make<ScreenShakeScript>();
        shaker.cameraShake = cam.GetComponent<RunCameraShake>();
        // After one frame, the shake must have moved the camera off its rest point while keeping
        // it within 0.5 of (4, 0) in the plane. By the end of the test it must be back exactly at
        // rest.
        shaker.parameters = new List<float> { 0.5f, 0.3f, 1 };
        Host.Frame();
        Assert.True(glyphe.GetComponent<Animator>().GetBool("isLit"));
        Assert.NotNull(mortFond.anim);
        Assert.NotEqual(Vector3.zero, cam.transform.localPosition - new Vector3(4, 0, -10));
        Assert.True(Vector2.Distance(cam.transform.localPosition, new Vector2(4, 0)) <= 0.5f);
        Assert.False(cam.GetComponent<PostProcessingBehaviour>().profile.bloom.enabled);
        bloom.EnableBloom();
        Assert.Equal(4, bloom.bloomProfile.bloom.settings.bloom.radius);

        // The key alone, with no player present, must not make the intention appear. It is
        // released before the player body is added, so the later appear and the squirrel's trigger
        // follow the player's arrival.
        Host.Press(KeyCode.E);
        Host.Frame();
        Assert.False(intention.GetComponent<Animator>().GetBool("appear"));
        Host.Release(KeyCode.E);
        Body("player", 0, 0, "Player");
        Host.Frame();
        Assert.True(intention.GetComponent<Animator>().GetBool("appear") && squirrel.anim.GetBool("trigger"));

        // Two blinks started back to back must leave the blinker counter at 1, not 2, and it must
        // be back at 0 after 0.5 s.
        blink.StartCoroutine(blink.Blinker(0.1f, 2));
        blink.StartCoroutine(blink.Blinker(0.1f, 5));
        Assert.Equal(1, blink.blinker);
        Host.Run(0.5f);
        Assert.Equal(0, blink.blinker);
        Assert.Equal(new Vector3(4, 0, -10), cam.transform.localPosition);
    }
}
