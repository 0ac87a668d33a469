/*
 * Runs a crushing hand for the anger fight as an integer state machine stepped in FixedUpdate.
 * State 0 waits for the player to click a defending node, 1 raises the hand for 32 steps and
 * telegraphs that node, 2 slides over it, and 3 starts UpdateState, which slams, disables the node
 * and either returns to 0 or raises the hand and moves to state 4. State 4 glides back to
 * protectingPoint, and ResetState then restores state 0. The boss's angry flag scales how fast the
 * slide and slam are, and boss death disables the component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class MainScript : MonoBehaviour {

    public AudioClip ecrase;

    public ColereBossScript boss;
    public Animator anim;
    public GameObject player;
    public int state;
    public GameObject protectingPoint;
    float timer;
    float aggro;
    GameObject targetedNode;
    public PlayerController playerController;
    public List<GameObject> defendingNodes = new List<GameObject>();
    AvailableNodes thisNode;
    float angriness;
    PolygonCollider2D col;
    bool triggerOnce = true;

    public float angryModifier = 1;

    void Start()
    {
        col = GetComponentInChildren<PolygonCollider2D>();    
    }

    void FixedUpdate()
    {
        if (boss.angry)
        {
            // angriness stays 0 until the boss is angry; with angryModifier 1 the slide lasts 20
            // steps, ends at 25, uses a 0.18 lerp and the slam waits 0.45 s.
            angriness = angryModifier;
        }

        if (boss.bossHP <= 0)
        {
            anim.SetBool("dead", true);
            // Disabling stops later FixedUpdate calls, but this call still runs state 4 once, and
            // running coroutines keep going.
            this.enabled = false;
            state = 4;
            col.enabled = false;
        }
        if (state == 0)
        {
            foreach (GameObject node in defendingNodes)
            {
                if (node == playerController.clickedNode)
                {
                    targetedNode = node;
                    state = 1;
                }
            }
        }

        if (state == 1)
        {
            anim.ResetTrigger("baisse");
            anim.SetTrigger("leve");
            timer = timer + 1;

            // timer counts physics steps in whole units, so the exact comparison holds; at Unity's
            // default 0.02 s step, 32 steps is about 0.64 s.
            if (timer == 32)
            {
                timer = 0;
                state = 2;
                aggro = 0;
                // Set Telegraph here
                foreach (GameObject node in defendingNodes)
                {
                    // The telegraph is set only if the player is still on a defending node now;
                    // otherwise the slam targets the node picked in state 0.
                    if (node == playerController.clickedNode)
                    {
                        targetedNode = node;
                        thisNode = targetedNode.GetComponent<AvailableNodes>();
                        thisNode.telegraph = true;
                    }
                }
            }
        }

        if (state == 2)
        {
            aggro = aggro + 1;
            if (aggro <= 30 - angriness*10)
            {
                transform.position = new Vector3(Mathf.Lerp(transform.position.x, targetedNode.transform.position.x, 0.1f + angriness*0.08f),Mathf.Lerp(transform.position.y, targetedNode.transform.position.y, 0.1f + angriness * 0.08f), transform.position.z);
            }
            if (aggro >= 35 - angriness*10)
            {
                aggro = 0;
                state = 3;
            }
        }

        if (state == 3)
        {
            // 10 is a parking value that no branch handles, keeping FixedUpdate idle while
            // UpdateState runs.
            state = 10;
            anim.ResetTrigger("leve");
            anim.SetTrigger("baisse");
            StartCoroutine("UpdateState");
        }

        if (state == 4)
        {
            if (thisNode !=null)
                thisNode.telegraph = false;

            if (Vector2.Distance(transform.position, protectingPoint.transform.position) <= 0.1 && triggerOnce)
            {
                triggerOnce = false;
                anim.ResetTrigger("leve");
                anim.SetTrigger("baisse");
                StartCoroutine(ResetState());
            }
            else
            {
                transform.position = new Vector3(Mathf.Lerp(transform.position.x, protectingPoint.transform.position.x, 0.05f), Mathf.Lerp(transform.position.y, protectingPoint.transform.position.y, 0.05f), transform.position.z);
            }
        }
    }

    IEnumerator ResetState()
    {
        yield return new WaitForSeconds(0.8f);
        triggerOnce = true;
        aggro = 0;
        state = 0;
    }

    IEnumerator UpdateState()
    {
        bool isHe = false;
        yield return new WaitForSeconds(0.1f);
        Audiomanager.audioManager.Play(ecrase);
        yield return new WaitForSeconds(0.55f - angriness*0.1f);
        // The targeted node is disabled whether or not the player is still on it; a click on any
        // defending node then resumes state 0 directly.
        targetedNode.SetActive(false);
        foreach (GameObject node in defendingNodes)
        {
            if (node == playerController.clickedNode)
            {
                targetedNode = node;
                state = 0;
                isHe = true;
                break;
            }
        }
        if (!isHe)
        {
            anim.ResetTrigger("baisse");
            anim.SetTrigger("leve");
            yield return new WaitForSeconds(0.55f - angriness*0.1f);
            state = 4;
        }
        
    }

    void Shake()
    {
        
        // Amplitude scales with angriness + 1, so 0.15 becomes 0.3 at angriness 1.
        boss.cameraShake.Shake(0.1f, 0.15f*(angriness+1), 1f);
    }
}
