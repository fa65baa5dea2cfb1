/*
 * Singleton that plays the game's sound effects and background music and keeps the two volume
 * settings. The static helpers play inspector-assigned sources and do nothing when no instance
 * exists. Effect volume is applied through the global AudioListener volume, while the music source
 * ignores the listener volume, so the two settings stay independent. Both settings are saved in
 * PlayerPrefs and changed gradually by FadeAudio coroutines. Music is loaded by name from
 * Resources, and _currentMusic lets a closing fade tell whether new music was opened in the
 * meantime.
 */
using UnityEngine;
using System.Collections;

[Prefab("Prefab/Manager/SoundManager")]
public class SoundManager : Singleton<SoundManager>
{
    public const float MaxMusicVolume = 0.6f;
    public const float MaxSoundVolume = 1.0f;
    
    enum AudioType
    {
        Music,
        Sound
    }

    public AudioSource[] soundButtonPressed;
    public AudioSource[] soundTogglePressed;
    public AudioSource soundBackPressed;
    public AudioSource soundCountDown;
    public AudioSource soundCongratulation;
    public AudioSource soundEmblemPickup;
    public AudioSource soundGachaOpen;
    public AudioSource soundUnlockDomino;
    public AudioSource soundNumberCalc;
    
    private AudioSource _soundBGM;
    /// <summary>
    /// Both start at -1, so the first SetSound and SetMusic calls from Awake differ from them and
    /// always apply.
    /// </summary>
    private float _musicVolume = -1f;
    private float _soundVolume = -1f;

    private string _currentMusic = string.Empty;

    #region Public Static Function
    public static void PlayButtonPressed(int index)
    {
        if(Singleton<SoundManager>.Instance != null)
        {
            if(index < Singleton<SoundManager>.Instance.soundButtonPressed.Length)
            {
                Singleton<SoundManager>.Instance.soundButtonPressed[index].Play();
            }
        }
    }

    public static void BackButtonPressed()
    {
        if(Singleton<SoundManager>.Instance != null)
        {
            Singleton<SoundManager>.Instance.soundBackPressed.Play();
        }
    }

    public static void PlayTogglePressed(int index)
    {
        if(Singleton<SoundManager>.Instance != null)
        {
            if(index < Singleton<SoundManager>.Instance.soundTogglePressed.Length)
            {
                Singleton<SoundManager>.Instance.soundTogglePressed[index].Play();
            }
        }
    }

    public static void PlayCountDown()
    {
        if(Singleton<SoundManager>.Instance != null)
        {
            Singleton<SoundManager>.Instance.soundCountDown.Play();
        }
    }

    public static void StopCountDown()
    {
        if(Singleton<SoundManager>.Instance != null)
        {
            Singleton<SoundManager>.Instance.soundCountDown.Stop();
        }
    }

    public static void Congratulation()
    {
        if(Singleton<SoundManager>.Instance != null)
        {
            Singleton<SoundManager>.Instance.soundCongratulation.Play();
        }
    }
    
    public static void EmblemPickUp()
    {
        if(Singleton<SoundManager>.Instance != null)
        {
            Singleton<SoundManager>.Instance.soundEmblemPickup.Play();
        }
    }

    public static void GachaOpen()
    {
        if(Singleton<SoundManager>.Instance != null)
        {
            Singleton<SoundManager>.Instance.soundGachaOpen.Play();
        }
    }

    public static void UnlockDomino()
    {
        if(Singleton<SoundManager>.Instance != null)
        {
            Singleton<SoundManager>.Instance.soundUnlockDomino.Play();
        }
    }
    
    public static void NumberCalcStart()
    {
        if(Singleton<SoundManager>.Instance != null)
        {
            Singleton<SoundManager>.Instance.soundNumberCalc.Play();
        }
    }
    
    public static void NumberCalcEnd()
    {
        if(Singleton<SoundManager>.Instance != null)
        {
            Singleton<SoundManager>.Instance.soundNumberCalc.Stop();
        }
    }
    #endregion

    /// <summary>
    /// The settings are volumes, so "on" means a volume above 0.
    /// </summary>
    public bool SoundOn
    {
        get
        {
            return _soundVolume > 0;
        }
    }

    public bool MusicOn
    {
        get
        {
            return _musicVolume > 0;
        }
    }

    #region Unity event functions

    void Awake()
    {
        _soundBGM = GetComponent<AudioSource>();
        if (_soundBGM == null)
        {
            _soundBGM = gameObject.AddComponent<AudioSource>();
        }

        if (_soundBGM != null)
        {
            // Because the music ignores the listener volume, it keeps its own level when the
            // effect volume on AudioListener is lowered or muted.
            _soundBGM.ignoreListenerVolume = true;
            _soundBGM.loop = true;
            // Starts silent, so the SetMusic call below fades the music in from 0 to the saved
            // level.
            _soundBGM.volume = 0;
        }

        
        // The saved values are volumes, and the maximums are used when nothing has been saved yet.
        var musicVolume = PlayerPrefs.GetFloat("music_on", MaxMusicVolume);
        var soundVolume = PlayerPrefs.GetFloat("sound_on", MaxSoundVolume);
        
        SetSound(soundVolume);
        SetMusic(musicVolume);
    }

    #endregion

    public void SetSound(float volume)
    {
        // The value is capped at the maximum but not raised from below. An unchanged value neither
        // saves nor starts a fade.
        volume = Mathf.Min(MaxSoundVolume, volume);
        if (_soundVolume != volume)
        {
            _soundVolume = volume;
            PlayerPrefs.SetFloat("sound_on", _soundVolume);

            StartCoroutine(FadeAudio(volume, 0.5f, AudioType.Sound));
        }
    }

    public void SetMusic(float volume)
    {
        // Music is capped at 0.6, so a saved value of 1 becomes 0.6 before it is compared and
        // stored.
        volume = Mathf.Min(MaxMusicVolume, volume);
        if (_musicVolume != volume)
        {
            _musicVolume = volume;
            PlayerPrefs.SetFloat("music_on", _musicVolume);

            // The value is saved even when there is no music source to fade.
            if (_soundBGM != null)
            {
                StartCoroutine(FadeAudio(volume, 1f, AudioType.Music));
            }
        }
    }

    // BGM
    public void OpenLobbyBGM()
    {
        StartCoroutine(LoadMusic("MainBGM"));
    }

    IEnumerator LoadMusic(string musicName)
    {
        // Set at once, so a CloseMusic still fading out leaves this music playing.
        _currentMusic = musicName;
        var music = Resources.Load("Music/" + musicName) as AudioClip;
        yield return new WaitForSeconds(0.5f);

        // A fade-in from 0 happens when a clip was already assigned or CloseMusic left the source
        // silent. The first clip plays at whatever volume the source already has.
        bool bExitMusic = false;
        if (_soundBGM.clip != null || _soundBGM.volume == 0f)
        {
            bExitMusic = true;
        }

        _soundBGM.clip = music;
        _soundBGM.ignoreListenerVolume = true;
        _soundBGM.loop = true;
        _soundBGM.Play();

        if (bExitMusic)
        {
            _soundBGM.volume = 0f;
            StartCoroutine(FadeAudio(_musicVolume, 1f, AudioType.Music));
        }
    }

    public void CloseMusic()
    {
        StartCoroutine(PlayCloseMusic());
    }

    IEnumerator PlayCloseMusic()
    {
        // Waits for the fade to reach 0 before stopping and clearing the clip, unless music was
        // opened again meanwhile.
        _currentMusic = string.Empty;
        // Yielding on the started coroutine waits for the whole fade to finish before the check
        // below runs.
        yield return StartCoroutine(FadeAudio(0, 1f, AudioType.Music));
        if (_currentMusic == string.Empty)
        {
            _soundBGM.Stop();
            _soundBGM.clip = null;
        }
    }

    public void SetMusicPause()
    {
        // Pause keeps the clip's position, so SetMusicResume continues from the same point.
        _soundBGM.Pause();
    }

    public void SetMusicResume()
    {
        _soundBGM.UnPause();
    }

    /// <summary>
    /// Moves the volume linearly from its current value to end. Mathf.Lerp clamps i, so the last
    /// pass writes end exactly. Fades are not cancelled, so overlapping fades on the same target
    /// each write to it.
    /// </summary>
    IEnumerator FadeAudio(float end, float time, AudioType audioType)
    {
        //Start Values
        float start = 0;
        if (audioType == AudioType.Music)
        {
            start = _soundBGM.volume;
        }
        else if (audioType == AudioType.Sound)
        {
            start = AudioListener.volume;
        }

        float i = 0;
        float step = 1 / time;

        while (i <= 1f)
        {
            i += step * Time.deltaTime;

            if (audioType == AudioType.Music)
            {
                _soundBGM.volume = Mathf.Lerp(start, end, i);
            }
            else if (audioType == AudioType.Sound)
            {
                AudioListener.volume = Mathf.Lerp(start, end, i);
            }

            // Each pass waits step × deltaTime seconds (at least one frame) after adding that same
            // amount to i. Example: time 0.5 gives step 2, so with 0.02 s frames i grows by 0.04
            // per pass and the loop takes about 25 passes.
            yield return new WaitForSeconds(step * Time.deltaTime);
        }
    }

    public void SoundFadeOut(float time, AudioSource audioSource)
    {
        StartCoroutine(PlaySoundFadeOut(time, audioSource));
    }

    /// <summary>
    /// Lowers the source to 0 but neither stops it nor restores its volume. The null check on each
    /// pass covers a source that is destroyed during the fade.
    /// </summary>
    public IEnumerator PlaySoundFadeOut(float time, AudioSource audioSource)
    {
        if (audioSource != null)
        {
            float start = audioSource.volume;
            float i = 0.0f;
            float step = 1.0f/time;

            while (i <= 1.0f)
            {
                i += step*Time.deltaTime;

                if (audioSource != null)
                {
                    audioSource.volume = Mathf.Lerp(start, 0.0f, i);
                }

                yield return new WaitForSeconds(step*Time.deltaTime);
            }
        }
    }
}
