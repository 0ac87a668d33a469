/*
 * Sets up the chess-themed boss, a king with waves of pieces, a queen with a laser, pawns and a
 * telegrapher, on a 13-node arena, and checks how hits, waves, the laser and dashes move the fight
 * forward. King calls Arena, so it must run before any Queen or Piece call that reads the player
 * or nodes; Queen then links the queen's animator back into the king. Each test assigns the wave
 * lists itself, and the three tests with empty waves share one list object across wave1, wave2 and
 * wave3.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public partial class BossTests
{
    /// <summary>A chess piece on the player's node: its object sits under a parent with the animator.</summary>
    static T Piece<T>(float x) where T : MonoBehaviour, new()
    {
        // Each piece has its own parent holding an animator; tests activate a wave by switching
        // either the piece or this parent.
        GameObject parent = Obj(typeof(T).Name + "Parent");
        parent.AddComponent<Animator>();
        // The piece is an "Enemy"-tagged body at (x, 0), so pieces placed at 0, 3 and 6 sit on the
        // first, second and third nodes.
        GameObject piece = Body(typeof(T).Name, x, 0, "Enemy", 1, parent.transform);
        piece.AddComponent<Animator>();
        return piece.AddComponent<T>();
    }

    MarchandageBoss King()
    {
        Arena(13);
        // The king starts at y = 10, away from the row; the wave test moves him onto the player
        // before the final hit.
        MarchandageBoss king = Body("king", 0, 10, "Enemy", 2).AddComponent<MarchandageBoss>();
        king.anim = king.gameObject.AddComponent<Animator>();
        king.destructionSon = Clip();
        king.bossHP = 6;
        king.bossEndManager = EndManager();
        king.fireManager = Fire();
        king.gerbe = Gerbe(king.fireManager);
        king.allNodes = nodes;
        king.player = player.gameObject;
        // The dash test expects the king to drop below y = 3 toward this spot and then return to y
        // = 10.
        king.dashSpot = Obj("dashSpot", 0, 2).transform;
        king.Pawns = new List<GameObject>();
        return king;
    }

    DameScript Queen(MarchandageBoss king)
    {
        DameScript dame = Piece<DameScript>(6);
        // The queen's parent is active from the start; the wave test expects her to stop being
        // invincible only once the king reaches phase 3.
        dame.transform.parent.gameObject.SetActive(true);
        king.animDame = dame.GetComponent<Animator>();
        dame.boss = king;
        dame.hp = 2;
        dame.laser = Obj("laser", 12, 0);
        // The beam is a body under the laser at x = 12, and its BoxCollider2D becomes dame.col,
        // which the reach test expects disabled half a second after firing.
        GameObject beam = Body("beam", 12, 0, "Untagged", 1, dame.laser.transform);
        beam.AddComponent<Animator>();
        beam.AddComponent<DameLaser>().dame = dame;
        dame.col = beam.GetComponent<BoxCollider2D>();
        dame.laserMask = Obj("mask");
        dame.player = player.gameObject;
        dame.blinker = Blinker();
        dame.DameDeath = Fx();
        return dame;
    }

    [Fact]
    public void MarchandageWavesThenTheQueenThenTheKingsDeath()
    {
        MarchandageBoss king = King();
        TourScript tour = Piece<TourScript>(0);
        tour.boss = king;
        tour.hp = 2;
        tour.blinker = Blinker();
        tour.tourDeath = Fx();
        // The tower starts hidden; a 0.1 second run is expected to show it as wave 1.
        tour.gameObject.SetActive(false);
        ChevalScript cheval = Piece<ChevalScript>(3);
        cheval.boss = king;
        cheval.hp = 1;
        cheval.blinker = Blinker();
        cheval.chevalDeath = Fx();
        // The knight's wave is switched on through its parent, which is why wave2 holds the parent
        // and not the piece.
        cheval.transform.parent.gameObject.SetActive(false);
        king.wave1 = new List<GameObject> { tour.gameObject };
        king.wave2 = new List<GameObject> { cheval.transform.parent.gameObject };
        king.wave3 = new List<GameObject>();
        DameScript dame = Queen(king);
        Host.Run(0.1f);
        Assert.True(tour.gameObject.activeSelf);

        // Hitting the tower also takes the king from 6 to 5 HP and moves the fire to states[1].
        Swing(player);
        Assert.Equal(5, king.bossHP);
        Assert.Equal(king.fireManager.states[1], king.fireManager.currentState);
        Swing(player);
        // The tower's second hit destroys it (hp 2), and Unity's overloaded == reports a destroyed
        // object as null.
        Assert.True(tour == null);
        Host.Run(0.1f);
        Assert.Equal(1, king.phase);
        Assert.True(cheval.gameObject.activeInHierarchy);

        // The knight stands on nodes[1] at x = 3, so the player dashes there first; with one hp
        // and wave3 empty, the king is expected in phase 3 on the next frame.
        DashTo(player, nodes[1]);
        Swing(player);
        Host.Frame();
        Assert.Equal(3, king.phase);
        Assert.True(king.animDame.GetBool("go"));
        Assert.False(dame.invincible);

        // SendMessage calls the queen's Laser method by name with a 2 second argument.
        dame.gameObject.SendMessage("Laser", 2f);
        Host.Run(0.5f);
        Assert.True(dame.laser.activeSelf);
        DashTo(player, nodes[2]);
        Swing(player);
        // The first hit on the queen takes the king from 5 to 4; her second hit kills her and
        // leaves the king at 1, a drop of three.
        Assert.Equal(4, king.bossHP);
        Swing(player);
        Assert.True(dame == null);
        Assert.Equal(1, king.bossHP);

        // The king's last hit only lands once he stands where the player swings.
        king.transform.position = player.transform.position;
        Swing(player);
        Assert.Equal(0, king.bossHP);
        Assert.Equal("KingDeath", king.anim.playing);
        Assert.Equal(BossState.FinishHim, king.bossEndManager.bossState);
    }

    [Fact]
    public void TheQueensLaserKillsOnlyAPlayerWithinItsReach()
    {
        MarchandageBoss king = King();
        king.wave1 = king.wave2 = king.wave3 = new List<GameObject>();
        DameScript dame = Queen(king);
        PlayerDeath death = player.GetComponent<PlayerDeath>();
        death.transitionScreen = Transition(cam, Dialogues(cam));
        // The outcome rests on these x values near the beam at x = 12: with the player at 12.4 the
        // transition stays open, and moving to 12.1 closes it on the next frame.
        player.transform.position = new Vector3(12.4f, 0, 0);
        dame.transform.position = new Vector3(12.2f, 0, 0);
        Host.Frame();
        dame.gameObject.SendMessage("Laser", 2f);
        Host.Run(0.5f);
        Assert.False(dame.col.enabled);
        Host.Run(0.6f);
        Assert.False(death.transitionScreen.localAnim.GetBool("close"));
        player.transform.position = new Vector3(12.1f, 0, 0);
        Host.Frame();
        Assert.True(death.transitionScreen.localAnim.GetBool("close"));
    }

    [Fact]
    public void PawnsAreSpawnedAroundThePlayerAndComeBackWhenBroken()
    {
        MarchandageBoss king = King();
        king.wave1 = king.wave2 = king.wave3 = new List<GameObject>();
        king.count = 5;
        PionScript pawn = Piece<PionScript>(0);
        pawn.boss = king;
        pawn.anim = pawn.GetComponent<Animator>();
        pawn.pawnDeath = Fx();
        GameObject pawnParent = pawn.transform.parent.gameObject;
        pawnParent.SetActive(false);
        // The second entry is a plain object; after 6.1 seconds the list must be empty, so both
        // entries are taken out as the pawns spawn.
        king.Pawns = new List<GameObject> { pawnParent, Obj("otherPawn") };
        // node 5 becomes the clicked node, the spot the pawns are spawned around.
        player.clickedNode = player.allNodes[5];
        Host.Run(6.1f);
        Assert.Empty(king.Pawns);
        Assert.True(pawnParent.activeSelf);
        Host.Run(3);

        // Breaking the pawn hides its parent and puts it back into Pawns, leaves count at 5, and
        // three seconds later the parent is active again.
        Swing(player);
        Assert.False(pawnParent.activeSelf);
        Assert.Contains(pawnParent, king.Pawns);
        Assert.Equal(5, king.count);
        Host.Run(3);
        Assert.True(pawnParent.activeSelf);
    }

    [Fact]
    public void TheKingDashesAfterItsTelegraphAndATelegrapherWarnsOnEnable()
    {
        MarchandageBoss king = King();
        king.wave1 = king.wave2 = king.wave3 = new List<GameObject>();
        king.count = 5;
        Telegrapher telegrapher = Make<Telegrapher>();
        telegrapher.nodes = nodes;
        telegrapher.onCreateTelegraph = true;
        // With onCreateTelegraph the telegrapher warns on node 4 about one second after it starts
        // and clears it 0.1 seconds later.
        telegrapher.thisTelegraph = 4;
        Host.Run(1.04f);
        Assert.True(nodes[4].telegraph);
        Host.Run(0.1f);
        Assert.False(nodes[4].telegraph);

        Host.Run(7);
        // About eight seconds in, node 11 is telegraphed with "stay"; 2.5 seconds later the king
        // is below y = 3, and after 2 more he is back at y = 10 with the telegraph cleared.
        Assert.True(nodes[11].telegraph && nodes[11].animTG.GetBool("stay"));
        Host.Run(2.5f);
        Assert.True(king.transform.position.y < 3);
        Host.Run(2);
        Assert.Equal(10, king.transform.position.y, 1);
        Assert.False(nodes[11].animTG.GetBool("stay") || nodes[11].telegraph);
    }
}
