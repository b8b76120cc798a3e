/*
 * Plays a background track (an intro, then a loop) and short sound effects looked up by name in
 * the inherited Registry map. It exposes itself through the static Instance field so other scripts
 * can reach it. Start begins the intro, and Update switches to the loop once the intro stops while
 * the window has focus. Every sound effect runs as a coroutine, and all of them share sfxSource,
 * so currentSoundEffects counts the coroutines still waiting for that source to fall silent.
 * PauseBGM stops both music sources when the game ends.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The controller class for game audio, including background music loops and sound effects.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioController : Registry<string, AudioClip>
{
    [Header("Audio Settings")]
    [Tooltip("The maximum number of sound effects allowed to be played at once.")]
    [SerializeField] private int maxSoundEffects = 1;
    [SerializeField] private int currentSoundEffects = 0;
    private bool isFocused = true;
    [SerializeField] private AudioSource bgmIntroSource;
    [SerializeField] private AudioSource bgmSource;
    private bool bgmPlaying = false;
    [SerializeField] private AudioSource sfxSource;
    public static AudioController Instance;

    /// <summary>
    /// This function is called when the script instance is being loaded.
    /// </summary>
    protected override void Awake()
    {
        // Only the first instance becomes Instance. A later instance destroys its whole
        // GameObject, but base.Awake still runs for it, because Destroy takes effect at the end of
        // the frame.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this.gameObject);
        }

        // base.Awake builds map from the serialized entries, and InstantiateSoundEffect needs that
        // map before any effect can play.
        base.Awake();
    }

    /// <summary>
    /// Callback sent to all game objects when the player gets or loses focus.
    /// </summary>
    /// <param name="focus"> Whether or not the player has focus on the game</param>
    private void OnApplicationFocus(bool focus)
    {
        // Update reads this flag, so the loop track does not start while the window is unfocused.
        isFocused = focus;
    }

    /// <summary>
    /// Start is called before the first frame update.
    /// </summary>
    private void Start()
    {
        bgmIntroSource.Play(); // plays bgm "intro"
    }

    /// <summary>
    /// Plays a sound effect specified by the provided name, if that sound effect exists.
    /// </summary>
    /// <param name="name">The name of the sound effect</param>
    public void PlaySoundEffect(string name)
    {
        StartCoroutine(InstantiateSoundEffect(name));
    }

    /// <summary>
    /// Plays a sound effect.
    /// </summary>
    public IEnumerator InstantiateSoundEffect(string name)
    {
        // Stops the currently playing sound effect if the number of currently playing sound effects is at its maximum.
        // Simulates having a certain number of available sound effect sources.
        if (currentSoundEffects >= maxSoundEffects && map.ContainsKey(name))
        {
            // There is only one shared source, so reaching the limit means replacing the current
            // clip rather than adding a new voice. An unknown name skips both this block and the
            // next, so nothing plays.
            sfxSource.Pause();
            sfxSource.clip = map[name];
            sfxSource.Play();
        }

        // Plays a sound effect.
        if (map.ContainsKey(name))
        {
            currentSoundEffects++;

            AudioClip sfx = map[name];

            sfxSource.clip = sfx;
            sfxSource.Play();

            // A coroutine whose clip was cut off by a newer one keeps waiting until the source
            // finally falls silent. All waiting coroutines then resume and decrement together.
            yield return new WaitUntil(() => !sfxSource.isPlaying);

            currentSoundEffects--;
        }
    }

    /// <summary>
    /// Operations to execute when the game state prevents playing the background music.
    /// </summary>
    public void PauseBGM()
    {
        bgmIntroSource.Pause();
        // Disabling the component stops the loop track. Once bgmPlaying has been set it stays
        // true, so Update does not call Play on this source again.
        bgmSource.enabled = false;
    }

    /// <summary>
    /// Update is called every frame, if the MonoBehaviour is enabled.
    /// </summary>
    private void Update()
    {
        if (isFocused)
        {
            // bgmPlaying makes this a one-time switch: the loop starts on the first focused frame
            // after the intro has stopped, and it never restarts.
            if (!bgmIntroSource.isPlaying && !bgmPlaying)
            {
                bgmPlaying = true;
                bgmSource.Play(); // plays bgm "loop"
            }
        }
    }
}
