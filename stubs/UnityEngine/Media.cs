// Part of a plain stand-in for the Unity engine (not Unity's code): audio, camera, renderers, particles.
// Nothing is played or drawn; the state stays readable.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        private readonly float clipLength;

        public AudioClip(string name, float length = 1f)
        {
            this.name = name;
            clipLength = length;
        }

        public float length { get { return clipLength; } }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private bool m_Loop;
        [SerializeField] private float m_Volume = 1f;
        private bool playing;
        private float playTime;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = value; } }
        public float time { get { return playTime; } set { playTime = value; } }
        public bool isPlaying { get { return playing; } }
        // Host-readable record of the one-shots played.
        public List<AudioClip> oneShots { get; } = new List<AudioClip>();

        // Plays from the current time (0 unless seeked); restarts when already playing.
        public void Play()
        {
            if (!Usable || m_Clip == null) return;
            if (playing) playTime = 0f;
            playing = true;
        }

        public void Stop()
        {
            playing = false;
            playTime = 0f;
        }

        /// <summary>
        /// volumeScale is ignored and no sound is made: the clip is only added to oneShots, whereas
        /// Unity plays it once over the source at that volume.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (!Usable || clip == null) return;
            oneShots.Add(clip);
        }

        // Active, enabled and in a loaded scene (whatever the order of the components' OnEnable).
        private bool Usable { get { return enabled && !destroyed && go != null && go.ActiveAndLive; } }

        internal override void EngineDisable() { Stop(); }

        // Advances playing sources by the frame's unscaled time.
        internal static void AdvanceAll(float dt)
        {
            foreach (Component c in Engine.components.ToArray())
            {
                if (!(c is AudioSource s) || !s.playing || !s.Usable) continue;
                if (s.m_Clip == null) { s.Stop(); continue; }
                s.playTime += dt;
                float len = s.m_Clip.length;
                if (s.playTime >= len)
                {
                    if (s.m_Loop && len > 0f) s.playTime %= len;
                    else s.Stop();
                }
            }
        }
    }

    public class AudioListener : Behaviour
    {
    }

    public class Camera : Behaviour
    {
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private int m_CullingMask = -1;

        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }

        // The first enabled camera on an active object tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.FindableObjects())
                {
                    if (!go.CompareTag("MainCamera")) continue;
                    foreach (Camera cam in go.GetComponents<Camera>())
                        if (cam.enabled) return cam;
                }
                return null;
            }
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Color m_Color = new Color(1f, 1f, 1f, 1f);
        [SerializeField] private Sprite m_Sprite;

        public Color color { get { return m_Color; } set { m_Color = value; } }
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
    }

    public class Sprite : Object
    {
        private readonly Bounds spriteBounds;

        public Sprite(Bounds bounds) { spriteBounds = bounds; }

        public Bounds bounds { get { return spriteBounds; } }
    }

    public class ParticleSystem : Component
    {
        private bool playing;

        public bool isPlaying { get { return playing; } }
        /// <summary>
        /// Play and Stop only set the flag. Unity's versions also start or halt emission, and by
        /// default they act on child systems too.
        /// </summary>
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
    }
}
