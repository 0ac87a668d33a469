// Stand-in for Unity's post-processing stack (not the package): the profile and its models keep
// the settings that the scripts write; nothing is rendered.

namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// This stub derives from Object; the package's profile is a ScriptableObject.
    /// </summary>
    public class PostProcessingProfile : Object
    {
        public BloomModel bloom = new BloomModel();
        public ChromaticAberrationModel chromaticAberration = new ChromaticAberrationModel();
        public UserLutModel userLut = new UserLutModel();
    }

    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }

    public class BloomModel
    {
        public bool enabled;
        /// <summary>
        /// This starts all zero here; the package's models start from Settings.defaultSettings.
        /// </summary>
        public Settings settings;

        public struct BloomSettings
        {
            public float radius;
        }

        public struct Settings
        {
            public BloomSettings bloom;
        }
    }

    public class ChromaticAberrationModel
    {
        public bool enabled;
        public Settings settings;

        public struct Settings
        {
            public float intensity;
        }
    }

    public class UserLutModel
    {
        public bool enabled;
        public Settings settings;

        public struct Settings
        {
            public Texture2D lut;
            public float contribution;
        }
    }
}
