/*
 * Shows up to four lantern crystals and keeps every visible one drawn directly above the lantern
 * sprite. Start reveals the crystals flagged in the inspector, and LightCrystal plays the appear
 * animation by index.
 */
using System.Collections.Generic;
using UnityEngine;

public class LanternCrystals : MonoBehaviour
{
    public List<Animator> anims;
    public List<SpriteRenderer> srs;
    public Transform target;
    public SpriteRenderer lanternSR;

    public bool hasCrystal1;
    public bool hasCrystal2;
    public bool hasCrystal3;
    public bool hasCrystal4;

    // Start is called before the first frame update
    void Start()
    {
        // The four flags map to anims indices 0 to 3, so anims needs an entry for each flag that
        // is set.
        if(hasCrystal1)
        {
            anims[0].SetBool("isVisible", true);
        }
        if (hasCrystal2)
        {
            anims[1].SetBool("isVisible", true);
        }
        if (hasCrystal3)
        {
            anims[2].SetBool("isVisible", true);
        }
        if (hasCrystal4)
        {
            anims[3].SetBool("isVisible", true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        foreach(SpriteRenderer sr in srs)
        {
            // Only crystals with some alpha are re-sorted, one order above the lantern, following
            // its layer each frame.
            if (sr.color.a > 0)
            {
                if (sr.sortingLayerName != lanternSR.sortingLayerName)
                {
                    sr.sortingLayerName = lanternSR.sortingLayerName;
                }
                if (sr.sortingOrder != lanternSR.sortingOrder + 1)
                {
                    sr. sortingOrder = lanternSR.sortingOrder + 1;
                }
            }
        }
    }
    public void LightCrystal(int _crystal)
    {
        // Valid indices are 0 to anims.Count - 1; anything else only logs.
        if (_crystal >= anims.Count || _crystal < 0)
        {
            print("Incorrect Crystal Reference !");
            return;
        }
        else
        {
            anims[_crystal].SetTrigger("appear");
        }
    }
}
