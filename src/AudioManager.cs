/*
 * Plays named sound effects and music tracks through one persistent singleton. Sound effects are
 * looked up by name in soundFiles and played on a pooled GameObject, on a caller's AudioSource, or
 * on a new copy of ExpiringAudioPrefab. Start gives every musicFiles entry its own AudioSource, so
 * a track's index is also its source's index. PlayMusic switches tracks by volume, either at once
 * or by a crossfade that Update advances each frame. Update also returns finished pooled sound
 * objects to the list that PlaySound reuses.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;

[System.Serializable]
public class Sound
{
    public AudioClip clip;
    public bool loops;
    public bool startsOnLoad;
    public string name = "Sound";

    [Range(0, 1.0f)]
    public float volume = 1.0f;
}
[System.Serializable]
public class SoundInstance
{
    public Sound sound;
    public AudioSource source;
}
public class AudioManager : MonoBehaviour
{
    public GameObject ExpiringAudioPrefab;
    public List<Sound> soundFiles;

    public List<SoundInstance> soundSources;

    public List<Sound> musicFiles;

    [HideInInspector]
    public List<SoundInstance> musicSources;

    public int sourceIndex = 0;

    public int currentIndex = 0;

    private int lastIndex = -1;

    [HideInInspector]
    private List<AudioSource> musicAudioSources = new List<AudioSource>();
    [HideInInspector]
    private List<GameObject> soundAudioSources = new List<GameObject>();
    [HideInInspector]
    private List<GameObject> expiredAudioSources = new List<GameObject>();

    /// <summary>
    /// These are static, so every instance shares them; SetSoundVolume only changes the value read
    /// by later plays, so sounds already playing keep their volume.
    /// </summary>
    public static float musicVolume = 1f;
    public static float soundVolume = 1f;

    [SerializeField] private int audioSourceCount = 4;
    private float crossFadeTime = 2;

    public float fadeTime = 1f;
    
    public static AudioManager Instance;
    

    /// <summary>
    /// A second manager destroys its own GameObject and returns before touching any lists, so the
    /// one that first ran Start keeps Instance and survives scene loads.
    /// </summary>
    void Start()
    {
        //Do singleton stuff
        if (Instance != null)
        {
            //Destroy self
            Destroy(this.gameObject);
            return;
        }
        DontDestroyOnLoad(this.gameObject);
        Instance = this;

        //Setup lists
        soundSources = new List<SoundInstance>();
        musicSources = new List<SoundInstance>();

        //Prepare music
        for (int i = 0; i < musicFiles.Count; i++)
        {
            // Sources are added in musicFiles order, which keeps musicAudioSources[i] matched to
            // musicFiles[i]; PlayMusic, SetMusicVolume and Update all index both lists with the
            // same number.
            var source = gameObject.AddComponent<AudioSource>();
            source.clip = musicFiles[i].clip;
            source.loop = musicFiles[i].loops;
            source.playOnAwake = musicFiles[i].startsOnLoad;
            source.volume = musicFiles[i].volume * musicVolume;
            musicAudioSources.Add(source);
            if (musicFiles[i].startsOnLoad)
            {
                source.Play();
            }
        }

        if(musicAudioSources.Count > 0)
        {
            musicAudioSources[0].Play();
        }

        
    }

    public void SetSoundVolume(float v)
    {
        soundVolume = v;
    }
    public void SetMusicVolume(float v)
    {
        musicVolume = v;
        // During a crossfade Update rewrites both volumes every frame from musicVolume, so the new
        // value takes effect there instead.
        if (!inFade)
        {
            musicAudioSources[currentIndex].volume = musicFiles[currentIndex].volume * musicVolume;
        }
    }

    AudioSource fadingIn, fadingOut;
    float elapsedFade;
    bool inFade=false;
    
    void Update()
    {
        if (inFade)
        {
            elapsedFade += Time.deltaTime;
            // Both volumes follow the same clamped progress: with fadeTime 1, elapsedFade 0.25,
            // incoming volume 0.8, outgoing volume 1 and musicVolume 1, this gives 0.2 in and 0.75
            // out.
            float inAmount = Mathf.Lerp(0, musicFiles[currentIndex].volume * musicVolume, Mathf.Clamp01(elapsedFade / fadeTime));
            float outAmount = Mathf.Lerp(musicFiles[lastIndex].volume * musicVolume, 0, Mathf.Clamp01(elapsedFade / fadeTime));

            fadingIn.volume = inAmount;
            fadingOut.volume = outAmount;
            if(elapsedFade > fadeTime)
            {
                elapsedFade = 0;
                inFade =false;
            }
        }

        // Walks backwards so RemoveAt does not shift entries not yet visited; a pooled object that
        // has stopped playing is detached and moved to expiredAudioSources.
        for(int i =soundAudioSources.Count-1; i >=0; i--)
        {
            var audioSource = soundAudioSources[i].GetComponent<AudioSource>();
            if (!audioSource.isPlaying)
            {
                audioSource.gameObject.transform.parent = null;
                expiredAudioSources.Add(soundAudioSources[i]);
                soundAudioSources.RemoveAt(i);
            }
        }
    }


    public void PlaySound(string name, GameObject parent)
    {
        PlaySound(name, parent.transform);
    }
   
    /// <summary>
    /// Only the parent's position is used: the sound object is placed there once and parented to
    /// the manager, so it does not follow the parent. An unknown name returns silently.
    /// </summary>
    public void PlaySound(string name, Transform parent)
    {
        Sound soundFile = null;
        for (int i = 0; i < soundFiles.Count; i++)
        {
            if (soundFiles[i].name == name)
            {
                soundFile = soundFiles[i];
                break;
            }
        }
        if (soundFile == null)
        {
            return;
        }

        SoundInstance s = new SoundInstance();
        s.sound = soundFile;

        GameObject audioSource;
        // Reuses the oldest expired object before creating a new one; a new GameObject has no
        // AudioSource, so one is added below.
        if (expiredAudioSources.Count > 0)
        {
            audioSource = expiredAudioSources[0];
            expiredAudioSources.RemoveAt(0);
        }
        else
        {
            audioSource = new GameObject();
        }
        
        s.source = audioSource.GetComponent<AudioSource>();
        if (s.source == null)
        {
            s.source = audioSource.AddComponent<AudioSource>();
        }

        audioSource.transform.parent = transform;
        audioSource.transform.position = parent.position;

        s.source.clip = s.sound.clip;
        s.source.volume = s.sound.volume * soundVolume;
        s.source.loop = s.sound.loops;
        s.source.rolloffMode = AudioRolloffMode.Linear;
        s.source.Play();

        soundAudioSources.Add(audioSource);
        soundSources.Add(s);
    }

    public void PlaySound(string name, AudioSource source)
    {
        Sound soundFile = null;
        for (int i = 0; i < soundFiles.Count; i++)
        {
            if (soundFiles[i].name == name)
            {
                soundFile = soundFiles[i];
                break;
            }
        }
        if (soundFile == null)
        {
            Debug.Log("Could not find sound " + name);
            return;
        }

        source.clip = soundFile.clip;
        // Plays at 1.2 times the usual level, so volume 0.5 with soundVolume 1 gives 0.6; this
        // source is not pooled or tracked.
        source.volume = soundFile.volume * soundVolume * 1.2f;
        source.loop = soundFile.loops;
        source.Play();
    }

    public void PlayExpiringSound(string name, Transform transform)
    {
        Sound soundFile = null;
        for (int i = 0; i < soundFiles.Count; i++)
        {
            if (soundFiles[i].name == name)
            {
                soundFile = soundFiles[i];
                break;
            }
        }
        if (soundFile == null)
        {
            return;
        }

        // Each call instantiates a new prefab copy at the given position with no parent, and
        // nothing here keeps a reference to it.
        var a = Instantiate(ExpiringAudioPrefab, transform.position, Quaternion.identity);
        AudioSource audioSource = a.GetComponent<AudioSource>();

        audioSource.clip = soundFile.clip;
        audioSource.volume = soundFile.volume * soundVolume * 1.2f;
        audioSource.loop = soundFile.loops;
        audioSource.Play();
    }

    public void PlayMusic(string name, bool fade=false)
    {
        for(int i =0; i < musicFiles.Count; i++)
        {
            if (musicFiles[i].name == name)
            {
                PlayMusic(i, fade);
                return;
            }
        }
        Debug.Log($"Music {name} wasn't found.");
    }
    
    public void PlayMusic(int index, bool fade=false)
    {
        //Already playing this
        if (index == currentIndex)
        {
            return;
        }

        //Out of range
        if (index < 0 || index >= musicFiles.Count)
        {
            return;
        }

        // A track marked startsOnLoad is always crossfaded in, even when fade is false.
        if (musicFiles[index].startsOnLoad)
        {
            fade = true;
        }

        if (fade)
        {
            // A new fade during an unfinished one silences the old outgoing track at once, since
            // lastIndex is about to point at the current track instead.
            if (inFade)
            {
                //We're already mixing two other tracks, so just finish the earlier mixing
               musicAudioSources[lastIndex].volume = 0;
            }

            lastIndex = currentIndex;
            currentIndex = index;
            fadingIn = musicAudioSources[currentIndex];
            fadingOut = musicAudioSources[lastIndex];

            elapsedFade = 0;
            musicAudioSources[currentIndex].volume = 0;
            // Fading into track 1 or 2 starts both of those sources together when the incoming one
            // is stopped, so the two clips begin from the same point.
            if(currentIndex == 1 || currentIndex == 2)
            {
                if (!fadingIn.isPlaying)
                {
                    musicAudioSources[1].Play();
                    musicAudioSources[2].Play();
                }
            }

            inFade = true;
            return;
        }

        // This path only changes volumes and never calls Play, so the target source is heard only
        // if it is already playing.
        musicAudioSources[currentIndex].volume = 0;
        currentIndex = index;
        musicAudioSources[currentIndex].volume = musicFiles[index].volume * musicVolume;

    }
}
