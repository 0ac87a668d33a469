/*
 * These facts check scene-level managers through simulated time. They cover music changes and
 * fades on the audio singleton, cavern frames lit by hovering, dialogue flags that light arrows
 * and step a cinematic, and riddle lights. Sound effects are checked through the effects source's
 * recorded oneShots as (clip, volume) pairs. The cavern and riddle facts use short delays, so each
 * Host.Run is sized to land just before or just after a delay runs out.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

public class SceneTests : GameTest
{
    [Fact]
    public void MusicChangesFadesOutAndInAndSoundsPlayOverIt()
    {
        Audiomanager audio = Audio();
        Host.Frame();
        AudioClip boss = Clip(), run = Clip(), hit = Clip();
        audio.ChangeMusic(boss);
        Assert.True(audio.musicSource.isPlaying && audio.musicSource.clip == boss);
        audio.Play(hit, 0.5f);
        audio.PlayImpact();
        // PlayImpact is recorded with the first impact clip at volume 1, after the explicit hit at
        // 0.5.
        Assert.Equal(new[] { (hit, 0.5f), (audio.impacts[0], 1f) }, audio.effectsSource.oneShots);

        // A one-second fade out is about halfway, at 0.5, after 0.5 s and reaches 0 by 1.1 s.
        audio.StartFadeOut(1);
        Host.Run(0.5f);
        Assert.Equal(0.5f, audio.musicSource.volume, 1);
        Host.Run(0.6f);
        Assert.Equal(0, audio.musicSource.volume);

        // Fading in from 0 to 0.8 over one second swaps in the new clip immediately.
        audio.StartFadeIn(0, 0.8f, 1, run);
        Assert.Equal(run, audio.musicSource.clip);
        Host.Run(1.1f);
        Assert.Equal(0.8f, audio.musicSource.volume);
        audio.StartFadeOut(1);
        Host.Run(0.5f);
        // Changing music halfway through a fade out ends the fade and leaves the volume at 1.
        audio.ChangeMusic(boss);
        Host.Run(0.6f);
        Assert.Equal(1, audio.musicSource.volume);

        // A second Audiomanager destroys itself and the first stays the singleton.
        Audiomanager copy = Audio();
        Host.Frame();
        Host.Frame();
        Assert.True(copy == null && Audiomanager.audioManager == audio);
    }

    [Fact]
    public void CavernFramesLightStayLitWhileAnyIsHoveredAndComplete()
    {
        MainCamera();
        CavernManager cavern = Make<CavernManager>();
        cavern.frameUnlightDelay = 1;
        cavern.startingDelay = 0.5f;
        cavern.frames = new List<CavernDoorFrame>();
        for (int i = 0; i < 2; i++)
        {
            CavernDoorFrame frame = Body("frame", i * 3, 0).AddComponent<CavernDoorFrame>();
            frame.cavernManager = cavern;
            frame.localAnim = frame.gameObject.AddComponent<Animator>();
            frame.arrowAnim = Anim("arrow");
            cavern.frames.Add(frame);
        }
        Host.MouseTo(new Vector2(0, 0));
        // Hovering during the 0.5 s startingDelay doesn't light the frame.
        Host.Run(0.4f);
        Assert.Equal(0, cavern.frames[0].litScore);
        Host.MouseTo(new Vector2(0, 5));
        Host.Run(0.2f);

        Host.MouseTo(new Vector2(0, 0));
        Host.Frame();
        Assert.Equal(1, cavern.frames[0].litScore);
        Assert.True(cavern.mouseHoversAnyFrame);
        // Resetting the trigger and then checking it after the one-second unlight delay shows
        // nothing was re-fired while the frame stayed hovered. Its litScore stays 1.
        cavern.frames[0].localAnim.ResetTrigger("isLit");
        Host.Run(1.1f);
        Assert.Equal(1, cavern.frames[0].litScore);
        Assert.False(cavern.frames[0].localAnim.GetBool("isLit"));
        Host.MouseTo(new Vector2(3, 0));
        Host.Frame();
        Host.Frame();
        // Lighting the second frame completes the cavern, and after that, leaving every frame no
        // longer drops any litScore.
        Assert.True(cavern.isComplete);
        Host.MouseTo(new Vector2(10, 10));
        Host.Run(3);
        Assert.True(cavern.frames.TrueForAll(f => f.litScore == 1));

        cavern.LightArrows();
        Assert.True(cavern.frames[1].arrowAnim.GetBool("isVisible"));
    }

    [Fact]
    public void AnUnhoveredFrameGoesOutAfterItsDelay()
    {
        MainCamera();
        CavernManager cavern = Make<CavernManager>();
        cavern.frameUnlightDelay = 1;
        CavernDoorFrame frame = Body("frame", 0, 0).AddComponent<CavernDoorFrame>();
        frame.cavernManager = cavern;
        frame.localAnim = frame.gameObject.AddComponent<Animator>();
        frame.arrowAnim = Anim("arrow");
        // The second frame is never hovered, so the cavern can't complete in this fact.
        cavern.frames = new List<CavernDoorFrame> { frame, Make<CavernDoorFrame>() };
        cavern.frames[1].cavernManager = cavern;
        cavern.frames[1].localAnim = cavern.frames[1].gameObject.AddComponent<Animator>();
        Host.MouseTo(new Vector2(5, 5));
        Host.Run(0.1f);
        for (int i = 0; i < 2; i++)
        {
            Host.MouseTo(Vector2.zero);
            Host.Frame();
            Host.MouseTo(new Vector2(5, 5));
            Host.Frame();
        }
        // The last hover ends, and 0.95 s plus 0.1 s passes the one-second frameUnlightDelay, so
        // the frame's score falls to 0.
        Host.Run(0.95f);
        frame.localAnim.ResetTrigger("isLit");
        Host.Run(0.1f);
        Assert.False(frame.localAnim.GetBool("isLit"));
        Assert.Equal(0, frame.litScore);
        Assert.False(cavern.isComplete);
    }

    [Fact]
    public void DialogueFlagsLightTheArrowsAndStepTheFireCinematic()
    {
        DialogueManager manager = Dialogues(MainCamera());
        FireCinematicManager fire = Make<FireCinematicManager>();
        fire.cinematicAnim = Anim("fireCinematic");
        fire.arrows = new List<Animator> { Anim("arrow") };
        manager.fireCinematic = fire;
        Host.Frame();
        Dialogue dialogue = Lines("Regarde");
        dialogue.lightsArrows = dialogue.isFireCinematic = true;
        manager.StartDialogue(dialogue);
        // The sentence is completed first, so ReadAll's second click falls in the closing second.
        Host.Click();
        ReadAll(manager);
        Assert.True(fire.arrows[0].GetBool("isVisible"));
        Assert.Equal(1, fire.cinematicAnim.GetInteger("step"));

        // With canNext off, the same dialogue no longer advances the cinematic step.
        fire.canNext = false;
        manager.StartDialogue(dialogue);
        ReadAll(manager);
        Assert.Equal(1, fire.cinematicAnim.GetInteger("step"));
    }

    [Fact]
    public void LightsUnlitInAnActiveRiddleGoDarkAndAllLitSolveIt()
    {
        RiddleManager riddle = Make<RiddleManager>();
        riddle.lights = Enumerable.Range(0, 2).Select(_ => Make<ReactiveLight>()).ToList();
        foreach (ReactiveLight light in riddle.lights)
        {
            light.localAnim = light.gameObject.AddComponent<Animator>();
            light.riddleManager = riddle;
        }
        Host.Frame();
        // While the riddle isn't active, Unlight has no effect, and the light is still lit two
        // seconds later.
        riddle.lights[0].Light();
        riddle.lights[0].Unlight();
        Host.Run(2);
        Assert.True(riddle.lights[0].isLit);

        riddle.state = RiddleState.active;
        // In an active riddle, Unlight turns the animator off at once, but isLit only drops
        // between 1.1 s and 1.3 s later. Lighting again within that window keeps it lit.
        riddle.lights[0].Unlight();
        Assert.False(riddle.lights[0].localAnim.GetBool("isLit"));
        Host.Run(1.1f);
        Assert.True(riddle.lights[0].isLit);
        Host.Run(0.2f);
        Assert.False(riddle.lights[0].isLit);
        riddle.lights[0].Unlight();
        riddle.lights[0].Light();
        Host.Run(1.3f);
        Assert.True(riddle.lights[0].isLit);

        // With every light lit, the riddle is solved by the next frame.
        riddle.lights[0].Light();
        riddle.lights[1].Light();
        Host.Frame();
        Assert.Equal(RiddleState.solved, riddle.state);
    }
}
