/*
 * Drives a timing value for blinking: Blinker flips the public blinker field between 1 and 0, and
 * the isRunning flag makes a second call exit at once while a run is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Blink : MonoBehaviour
{

    public Renderer spriteRenderer;
    public Material blinkMaterial;
    bool isRunning;
    public float blinker;
    // Start is called before the first frame update
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
    }


   public IEnumerator Blinker(float blinkRate, float numberOfBlink)
    {
        if (!isRunning)
        {
            isRunning = true;
            // With blinkRate 0.1 and numberOfBlink 3, three on/off cycles take 0.6 s; a fractional
            // count such as 2.5 still runs 3 cycles.
            for (int i = 0; i < numberOfBlink; i++)
            {
                blinker = 1;
                yield return new WaitForSeconds(blinkRate);

                blinker = 0;
                yield return new WaitForSeconds(blinkRate);
            }
            isRunning = false;
        }
    }
}
