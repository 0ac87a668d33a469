/*
 * Drives two puzzle sequences on a small node graph. The first builds the enigma manager with its
 * intro walk, opening dialogue, three totems and the lantern cinematic. It then steps through them
 * in order: the walk and dialogue, a swing on the first node, a dash and a swing on the second,
 * and the closing cinematic. The second checks that a gong button toggles its bridge node, and
 * that a fist sent by a trigger the player stands on strikes the gong and goes back. Each step
 * relies on the state the one before left, so the order of calls matters.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public partial class CinematicTests
{
    [Fact]
    public void TheEnigmaWalksInThenBrokenTotemsFeedTheFireUntilTheLanternIsRaised()
    {
        Stage();
        // Two linked nodes three apart. The player starts on a, and b is the node the enigma later
        // cuts off.
        AvailableNodes a = Node(0, 0), b = Node(3, 0);
        Link(a, b);
        PlayerController player = Player(a, b);
        EnigmeManager enigma = Make<EnigmeManager>();
        enigma.timeBetweenLightUp = 0.2f;
        enigma.itemsToLightUp = new List<GameObject> { Obj("glyph") };
        enigma.player = player.gameObject;
        enigma.cinematicPlayer = Make<PlayerCinematic>();
        enigma.cinematicPlayer.localAnim = Anim("walker");
        enigma.fireManager = Fire();
        enigma.states = 3;
        enigma.lantern = Lantern(player, dialogues, LanternState.enigma, 0, 2);
        enigma.startingNode = enigma.lantern.startingNode.GetComponent<StartingNode>();
        enigma.dialogueManager = dialogues;
        enigma.startingDialogue = Lines("Trois totems");
        enigma.startingDialogue.resumesPlaying = true;
        enigma.startTransform = Obj("start", 6, 0).transform;
        enigma.stopTransform = Obj("stop", 1, 0).transform;
        enigma.playerDirection = new Vector2(-1, 0);
        enigma.playerSpeed = 10;
        enigma.playerEndPosition = Obj("end", 0, -3.2f).transform;
        enigma.nodesToDeactivate = new List<AvailableNodes> { b };
        enigma.playerAnim = player.anim;
        enigma.cinematicLantern = CinematicLantern();
        enigma.cinematicLantern.lightsFireWhenRaised = true;
        enigma.cinematicLantern.fireManager = enigma.fireManager;
        enigma.lanternUpPoint = Obj("up", 0, -2).transform;
        enigma.cinematicLantern.firePosition = enigma.lanternUpPoint;
        enigma.playerSR = player.gameObject.AddComponent<SpriteRenderer>();
        // Two totems stand on node a at x 0 and one on node b at x 3. One swing on a therefore
        // breaks two at once, and the last needs a dash to b.
        var totems = new[] { 0f, 0f, 3f }.Select(x => Body("totem", x, 0, "Totem").AddComponent<EnigmeTotem>()).ToList();
        foreach (EnigmeTotem totem in totems)
        {
            totem.gameObject.AddComponent<Animator>();
            totem.player = player;
            totem.enigmeManager = enigma;
        }
        // By 0.3 s the real player must be hidden, while the cinematic walker, heading from x 6
        // toward the stop point at x 1, is walking and the opening dialogue has started. By 0.7 s
        // the player is back and the walker is gone.
        Host.Run(0.3f);
        Assert.False(player.gameObject.activeSelf);
        Assert.True(enigma.cinematicPlayer.isWalking && dialogues.dialogueHasStarted);
        Host.Run(0.4f);
        Assert.True(player.gameObject.activeSelf && !enigma.cinematicPlayer.gameObject.activeSelf);

        ReadAll(dialogues);
        // One swing on a breaks both totems there: the count reaches 2, the fire moves to its
        // second, larger state, and the glyph listed to light up is switched off.
        Swing(player);
        Assert.Equal(2, enigma.numberOfBrokenTotem);
        Assert.True(totems[0].GetComponent<Animator>().GetBool("Broken"));
        Assert.Equal(enigma.fireManager.states[1], enigma.fireManager.currentState);
        Assert.True(enigma.fireManager.states[1].size > enigma.fireManager.states[0].size);
        Assert.False(enigma.itemsToLightUp[0].activeSelf);
        // Swinging again on a must leave the count at 2, so a broken totem is not counted twice.
        Swing(player);
        Assert.Equal(2, enigma.numberOfBrokenTotem);

        DashTo(player, b);
        // The third totem puts the fire at its last state and pauses the game. The starting node
        // shows, and b, listed in nodesToDeactivate, is expected to have a null neighbour list
        // rather than an empty one.
        Swing(player);
        Assert.True(enigma.fireManager.isAtLastState);
        Assert.Equal(GameState.paused, GameManager.gameState);
        Assert.True(enigma.startingNode.gameObject.activeSelf);
        Assert.Null(b.availableNodes);
        // After 3.5 s the player stands at the end point (0, -3.2) raising the lantern. The follow
        // lantern is hidden in favour of the cinematic one with its black screen up, and the fire
        // size is 3, the maxSize that Fire sets.
        Host.Run(3.5f);
        Assert.Equal(new Vector3(0, -3.2f, 0), player.transform.position);
        Assert.True(player.anim.GetBool("isRaisingLantern"));
        Assert.False(enigma.lantern.gameObject.activeSelf);
        Assert.True(enigma.cinematicLantern.gameObject.activeSelf && enigma.cinematicLantern.blackScreenAnimator.GetBool("isVisible"));
        Assert.Equal(3, enigma.fireManager.currentState.size);
    }

    [Fact]
    public void GongButtonsToggleTheirNodesAndTheFistStrikesForAPlayerOnItsTrigger()
    {
        Stage();
        PlayerController player = Player(Node(0, 0));
        // The gong sits on the player's node, so the first swing reaches it.
        EnigmeButton button = Body("gong", 0, 0).AddComponent<EnigmeButton>();
        button.gameObject.AddComponent<Animator>();
        button.player = player;
        GameObject parent = Obj("bridge");
        GameObject physique = Obj("Physique", 0, 0, parent.transform);
        // The test looks up this sibling by the name Apparition under the bridge parent. It
        // expects it shown right after the swing and hidden again within 0.5 s.
        Obj("Apparition", 0, 0, parent.transform).SetActive(false);
        button.nodesToEnable = new List<GameObject> { physique };
        Host.Frame();
        Swing(player);
        // After the swing, the button must be off and the listed Physique node inactive.
        Assert.False(button.buttonIsOn || physique.activeSelf);
        Assert.True(parent.transform.Find("Apparition").gameObject.activeSelf);
        Host.Run(0.5f);
        Assert.False(parent.transform.Find("Apparition").gameObject.activeSelf);

        EnigmaFist fist = Make<EnigmaFist>(-5, 0);
        fist.gameObject.AddComponent<SpriteRenderer>();
        fist.moveSpeed = 20;
        EnigmeTriggerFist trigger = Make<EnigmeTriggerFist>(1.5f, 0);
        trigger.player = player.gameObject;
        trigger.buttonTarget = button.gameObject;
        trigger.fistScript = fist;
        // With the player on the trigger at x 1.5, the fist, starting at x -5 with speed 20, must
        // have struck within 0.5 s. The button is then back on, Physique is active, and three
        // one-shot sounds have played on the effects source.
        player.transform.position = new Vector3(1.5f, 0, 0);
        Host.Run(0.5f);
        Assert.True(button.buttonIsOn && physique.activeSelf);
        Assert.Equal(3, Audiomanager.audioManager.effectsSource.oneShots.Count);
        // With the player off the trigger and the fist slowed to speed 1, its x must still be
        // above -0.4 after 0.1 s. At speed 20 again, it must be back within 0.3 of its start at
        // (-5, 0) after 0.5 s.
        player.transform.position = new Vector3(9, 0, 0);
        fist.moveSpeed = 1;
        Host.Run(0.1f);
        Assert.True(fist.transform.position.x > -0.4f);
        fist.moveSpeed = 20;
        Host.Run(0.5f);
        Assert.True(Vector2.Distance(fist.transform.position, new Vector2(-5, 0)) <= 0.3f);
    }
}
