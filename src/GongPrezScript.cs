using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GongPrezScript : MonoBehaviour
{
    public PlayerController player;

    public bool broken = false;
    private Animator animator;

    public AudioClip sonTotemeteint;
    public float volume;

    public Material blinker;

    public int deroulement = 1;
    public GameObject colere;
    public List<GameObject> presentationGameObjects;
    // Start is called before the first frame update
    void Start()
    {
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnTriggerEnter2D(Collider2D _other)
    {
        if (_other.tag == "playerAttack" && broken == false && player.isAttacking && !player.hasAtk)
        {
            Hit();
        }
    }

    void Hit()
    {
        // On the sixth hit, element 9 is hidden as well.
        if(deroulement == 6)
        {
            presentationGameObjects[9].SetActive(false);
        }
        // Each hit moves forward one slide. With deroulement 1, slide 0 hides, slide 1 shows and
        // deroulement becomes 2.
        presentationGameObjects[deroulement - 1].SetActive(false);
        presentationGameObjects[deroulement].SetActive(true);

        deroulement++;
        // The last slide is shown: further hits do nothing.
        if (deroulement == presentationGameObjects.Count)
        {
            broken = true;
        }

        StartCoroutine(Blink());
        Audiomanager.audioManager.Play(sonTotemeteint, volume);
        StartCoroutine(Camera.main.GetComponent<RunCameraShake>().CameraShake(.15f, .2f, 1f));
    }

    IEnumerator Blink()
    {
        // The flash lasts 0.1 seconds, then _Blink goes back to 0.
        blinker.SetFloat("_Blink", 1f);

        yield return new WaitForSeconds(0.1f);
        blinker.SetFloat("_Blink", 0f);
    }
}
