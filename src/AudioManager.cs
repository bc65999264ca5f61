/*
 * Plays one-shot and looping sounds on the callers' sources, and keeps the music on one source of
 * a lazily created AudioManager object that survives scene loads. Every music request goes through
 * Change, which records a pending change. Change applies it at once when there is no delay and
 * nothing to fade out. Otherwise Update waits for changeTime, lowers the volume, then calls Apply,
 * which starts the new clip and fades it in if asked.
 */
using UnityEngine;

/// <summary>
/// Sounds on the callers' sources, and the music: a music is a GameObject holding an AudioSource
/// whose clip and volume are played by the manager's own persistent source, so it survives room
/// loads. Changes can wait a delay, fade the current music out and the new one in, and keep the
/// current music as the previous one for BackToPrevMusic.
/// </summary>
public class AudioManager : MonoBehaviour
{
    [Tooltip("Durée d'un fondu, en seconde")]
    public float fadeDuration = 1f;

    private static AudioManager instance;

    private AudioSource source;
    /// <summary>
    /// Volume of the playing music: the target of fade-ins and the scale of each fade-out step.
    /// </summary>
    private float volume;

    // Musique précédente
    private AudioClip prevClip;
    private float prevVolume;

    // Changement en attente
    private bool pending;
    private AudioClip nextClip;
    private float nextVolume;
    private float changeTime;
    private bool fadeOut;
    private bool fadeIn;
    private bool sameTime;
    /// <summary>
    /// True while Apply's fade-in is still raising the volume.
    /// </summary>
    private bool fadingIn;

    private static AudioManager GetInstance()
    {
        if (instance == null)
        {
            // The AudioSource is added before the script, so Awake, which runs during
            // AddComponent, finds it.
            GameObject obj = new GameObject("AudioManager");
            DontDestroyOnLoad(obj);
            obj.AddComponent<AudioSource>();
            instance = obj.AddComponent<AudioManager>();
        }
        return instance;
    }

    void Awake()
    {
        source = GetComponent<AudioSource>();
    }

    public static void PlaySound(AudioSource source, AudioClip clip, float volume)
    {
        if (source != null && clip != null)
        {
            source.PlayOneShot(clip, volume);
        }
    }

    // Joue le son en boucle
    public static void StartSound(AudioSource source, AudioClip clip)
    {
        if (source != null && clip != null)
        {
            source.clip = clip;
            source.loop = true;
            source.Play();
        }
    }

    public static void StopSound(AudioSource source, AudioClip clip)
    {
        if (source != null && source.clip == clip)
        {
            source.Stop();
        }
    }

    public static void ChangeMusic(GameObject music)
    {
        ChangeMusic(music, 0, true, true, true);
    }

    public static void ChangeMusic(GameObject music, float delay)
    {
        ChangeMusic(music, delay, true, true, true);
    }

    public static void ChangeMusic(GameObject music, bool fadeOut, bool fadeIn, bool keepPrevious)
    {
        ChangeMusic(music, 0, fadeOut, fadeIn, keepPrevious);
    }

    public static void ChangeMusic(GameObject music, float delay, bool fadeOut, bool fadeIn, bool keepPrevious)
    {
        AudioSource from = music == null ? null : music.GetComponent<AudioSource>();
        // Without a music object or an AudioSource, the clip is null and the volume 1, so the
        // request silences the music.
        GetInstance().Change(from == null ? null : from.clip, from == null ? 1 : from.volume, delay, fadeOut, fadeIn, keepPrevious, false);
    }

    // La nouvelle musique démarre au temps de la musique en cours
    public static void ChangeMusicAtSameTime(GameObject music, bool fadeOut, bool fadeIn)
    {
        AudioSource from = music == null ? null : music.GetComponent<AudioSource>();
        GetInstance().Change(from == null ? null : from.clip, from == null ? 1 : from.volume, 0, fadeOut, fadeIn, true, true);
    }

    public static void BackToPrevMusic()
    {
        BackToPrevMusic(true, true);
    }

    public static void BackToPrevMusic(bool fadeOut, bool fadeIn)
    {
        AudioManager manager = GetInstance();
        manager.Change(manager.prevClip, manager.prevVolume, 0, fadeOut, fadeIn, true, false);
    }

    private void Change(AudioClip clip, float clipVolume, float delay, bool fadeOut, bool fadeIn, bool keepPrevious, bool sameTime)
    {
        // La musique en cours (ou déjà demandée) n'est pas relancée
        AudioClip current = pending ? nextClip : (source.isPlaying ? source.clip : null);
        // A request for the clip already playing or already pending returns without restarting it
        // and without touching the previous music.
        if (clip == current)
        {
            return;
        }
        if (keepPrevious)
        {
            // prevClip may be null when nothing was playing; BackToPrevMusic then silences the
            // music.
            prevClip = current;
            prevVolume = pending ? nextVolume : volume;
        }
        pending = true;
        nextClip = clip;
        nextVolume = clipVolume;
        // Unscaled time keeps delays and fades running while Time.timeScale is 0.
        changeTime = Time.unscaledTime + delay;
        this.fadeOut = fadeOut;
        this.fadeIn = fadeIn;
        this.sameTime = sameTime;
        // A fade-out waits for Update only when something is playing; otherwise the change is
        // applied at once.
        if (delay <= 0 && (!fadeOut || !source.isPlaying))
        {
            Apply();
        }
    }

    private void Apply()
    {
        pending = false;
        // Read before Stop so that sameTime can carry the position over: 75 s into the old music
        // with a new 60 s clip starts the new one at 15 s.
        float time = source.time;
        source.Stop();
        source.volume = 0;
        if (nextClip != null)
        {
            source.clip = nextClip;
            source.loop = true;
            source.time = sameTime && nextClip.length > 0 ? time % nextClip.length : 0;
            volume = nextVolume;
            fadingIn = fadeIn;
            source.volume = fadeIn ? 0 : volume;
            source.Play();
        }
    }

    void Update()
    {
        // With fadeDuration 1 and volume 0.8, a 0.02 s frame changes the volume by 0.016, so a
        // full fade takes 50 frames. A duration of 0 or less makes the step 1.
        float step = fadeDuration > 0 ? Time.unscaledDeltaTime / fadeDuration : 1;
        if (pending)
        {
            if (Time.unscaledTime >= changeTime)
            {
                // Apply runs once the volume reaches 0, or right away when fadeOut is off or the
                // source has stopped.
                if (fadeOut && source.isPlaying && source.volume > 0)
                {
                    source.volume = Mathf.Max(0, source.volume - step * volume);
                }
                else
                {
                    Apply();
                }
            }
        }
        else if (fadingIn)
        {
            source.volume = Mathf.Min(volume, source.volume + step * volume);
            fadingIn = source.volume < volume;
        }
    }
}
