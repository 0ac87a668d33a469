using UnityEngine;
using TMPro;

public class TutorialText : MonoBehaviour
{
    TextMeshPro text;
    public Color color;
    public Transform playerTransform;
    public float distanceMultiplier;
    public StartingNode startingNode;
    public bool isBossText;
    public bool isHidden;
    bool hasHidden;
    // extrem pour la boss cinematique
    public BossCinematicManager bossCinematic;
    public DialogueManager dialogueManager;

    float newAlpha;

    void Start()
    {
        text = GetComponent<TextMeshPro>();

        // extrem pour boss
        if (isBossText && !isHidden && !hasHidden)
        {
            
            // Boss texts start invisible and show once the boss cinematic is waiting for a node.
            isHidden = true;
            hasHidden = false;
        }
        else
            isHidden = false;
    }

    void FixedUpdate()
    {
        //si son alpha est supérieur à 0 et qu'il n'est pas sur la position du joueur, baisser l'alpha selon la distance à laquelle se trouve le joueur

        if (isHidden)
        {
            newAlpha = 0;

            // extrem
            if(bossCinematic.isWaitingForNode)
            {
                // Once cleared, isHidden is not set again outside Start.
                isHidden = false;
            }
        }
        else if (GameManager.gameState == GameState.playing)
        {
            // Target alpha with multiplier 1: 1 on the player, 0.5 at 3.5 units, 0 at 7; each
            // fixed step closes 4×step of the gap.
            newAlpha = Mathf.Lerp(text.color.a, 1 - (Vector2.Distance(transform.position, playerTransform.position) * distanceMultiplier / 7), Time.deltaTime * 4);
        }
        // extrem
        else if(GameManager.gameState == GameState.paused && startingNode.isWaitingForPlayer && !dialogueManager.dialogueHasStarted)
        {
            print("prout");
            newAlpha = Mathf.Lerp(text.color.a, 1 - (Vector2.Distance(transform.position, playerTransform.position) * distanceMultiplier / 7), Time.deltaTime * 4);
        }
        else
            newAlpha = 0;

        text.color = new Color(color.r, color.g, color.b, newAlpha);
    }
}
