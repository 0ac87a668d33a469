/*
 * Chases the player and, unless bossFinal is set, counts fragment deaths as hits on the lantern
 * fire manager, ending the fight at 0 HP.
 */
using UnityEngine;

public class DepressionFocusPlayer : MonoBehaviour
{
    public GameObject player;
    public float moveSpeed;
    private Rigidbody2D body;
    public BossEndCinematicManager bossEndManager;

    public LanternFireManager fireManager;
    public bool bossFinal;
    public int bossHP = 26;

    void Start()
    {
        body = GetComponent<Rigidbody2D>();
        if (!bossFinal)
        {
            fireManager.InitializeBossStates(bossHP);
            fireManager.StartBossFight();
        }
    }

    void FixedUpdate()
    {
        // Sets the transform directly, moving at most moveSpeed per physics step.
        transform.position = Vector2.MoveTowards(transform.position, player.transform.position, moveSpeed);        
    }

    public void TakeDamage()
    {
        if (!bossFinal)
        {
            bossHP--;
            if (bossHP >= 1)
            {
                // Same index as the statue boss: statesCount − bossHP.
                fireManager.ChangeState(fireManager.states[fireManager.statesCount - bossHP]);
            }

            // The equality check means the finish state fires once; later calls drive HP below 0
            // without repeating it.
            if (bossHP == 0)
            {
                player.GetComponent<PlayerController>().bossState = BossState.FinishHim;
                bossEndManager.bossState = BossState.FinishHim;
                fireManager.Extinguish();
            }
        }
    }
}
