/*
 * Breaks a totem once when the player's attack trigger hits it, then plays a sound, shakes the
 * camera, raises the manager's broken count and refreshes its lights.
 */
using UnityEngine;

public class EnigmeTotem : MonoBehaviour
{
	public PlayerController player;
	public bool broken;
	public EnigmeManager enigmeManager;

	private Animator animator;

	public AudioClip sonTotemeteint;
	public float volume;

	// Use this for initialization
	private void Start()
	{
		animator = GetComponent<Animator>();
	}

	// Update is called once per frame
	private void Update()
	{
	}

	public void OnTriggerEnter2D(Collider2D _other)
	{
		if(_other.tag == "playerAttack")
		{
			// The hit only counts while the player is attacking and hasAtk is false.
			if (!broken && player.isAttacking == true && player.hasAtk == false)
			{
				Hit();
			}
		}
	}

	private void Hit()
	{
		// Setting broken first means each totem adds to the count only once.
		if(!broken)
		{
			broken = true;
			Audiomanager.audioManager.Play(sonTotemeteint, volume);
			StartCoroutine(Camera.main.GetComponent<RunCameraShake>().CameraShake(0.15f, 0.2f, 1f));
            print("aa");
            enigmeManager.numberOfBrokenTotem += 1;
			enigmeManager.UpdateLights();
			animator.SetBool("Broken", true);
		}
	}
}
