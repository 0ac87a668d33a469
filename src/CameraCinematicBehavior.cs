/*
 * Controls bloom on the camera's post-processing profile: Start turns it off, EnableBloom turns it
 * on with bloomStartingValue as the radius, and DisableBloom turns it off again.
 */
using UnityEngine;
using UnityEngine.PostProcessing;

public class CameraCinematicBehavior : MonoBehaviour
{
    public PostProcessingProfile bloomProfile;
    public BloomModel.Settings bloomModelSettings;
    public float bloomStartingValue;
    public int bloomIterations;
    public float timeBetweenBloomIterations;
    public float bloomIterationValue;

    // Start is called before the first frame update
    void Start()
    {
        bloomProfile = GetComponent<PostProcessingBehaviour>().profile;
        bloomProfile.bloom.enabled = false;
        bloomModelSettings = bloomProfile.bloom.settings;
    }

    public void EnableBloom()
    {
        bloomProfile.bloom.enabled = true;
        bloomModelSettings.bloom.radius = bloomStartingValue;
        // BloomModel.Settings is a struct copy, so the new radius takes effect only once it is
        // written back to the profile.
        bloomProfile.bloom.settings = bloomModelSettings;
    }

    public void DisableBloom()
    {
        bloomProfile.bloom.enabled = false;
    }
}
