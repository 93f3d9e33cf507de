/*
 * Plays one-shot sounds, looping effects and background music through a lazily created singleton
 * and static lists of PooledSound objects. Each playSound overload ends in the full one, which
 * reuses an inactive pooled sound whose name matches the clip or creates a new one, then plays it
 * once, as looping music held in BackgroundMusic, or as a looping effect. put deactivates a sound
 * back into the pool, and putLoop records looping ones so StopAllLoopingSounds can halt them. The
 * recorded track name lets playMusic skip restarting a track that is still playing.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour {

    /// <summary>
    /// Empty means no track has been recorded yet.
    /// </summary>
    private static string levelMusicPlaying = string.Empty;

    private static SoundManager instance;

    private static List<PooledSound> _pool;
    private static List<PooledSound> _looping;

    private static GameObject _poolGameObject;

    PooledSound backgroundMusic;
    public PooledSound BackgroundMusic
    {
        get { return backgroundMusic; }
        set { backgroundMusic = value; }
    }
    public string LevelMusicPlaying
    {
        get { return levelMusicPlaying; }
    }

    public static SoundManager Instance {
        get {
            // Built on first access from the Prefabs/Managers/SoundManager resource and kept
            // across scene loads; Awake is empty, so a copy placed in a scene does not set
            // instance.
            if (instance == null) {
                GameObject obj = Instantiate(Resources.Load("Prefabs/Managers/SoundManager")) as GameObject;
                instance = obj.GetComponent<SoundManager>();
                instance.name = "SoundManager";
                DontDestroyOnLoad(obj);
            }
            return instance;
        }
    }

    void Awake() {
    }

    public void playSound(string sound) {
        playSound(sound, Camera.main.transform.position);
    }

    /// <summary>
    /// Plays a sound at a given position in world space.
    /// </summary>
    public void playSound(string sound, Vector3 pos) {
        // Loaded by Resources path on every call; a missing clip only logs a warning.
        AudioClip audioClip = Resources.Load(sound) as AudioClip;
        if (audioClip != null) {
            playSound(audioClip, pos, false);
        } else {
            Debug.LogWarning("AudioClip not found in: " + sound);
        }
    }

    /// <summary>
    /// Stops the music that is being replayed.
    /// </summary>
    public void StopPlayingMusic()
    {
        if (BackgroundMusic)
        {
            BackgroundMusic.GetComponent<AudioSource>().Stop();
            BackgroundMusic.Destroy();
        }
    }

    /// <summary>
    /// Stop a sound clip.
    /// </summary>
    public void StopSound(AudioClip clip)
    {
        // A playing sound is out of the pool: the active ones are searched.
        foreach (PooledSound sc in FindObjectsOfType<PooledSound>())
        {
            // Matches object name to clip name, so every active matching sound is stopped.
            if (sc.name == clip.name)
            {
                sc.StopSound();
            }
        }
    }

    /// <summary>
    /// Plays music and by default, loops it.
    /// </summary>
    public void playMusic(AudioClip clip)
    {
        // Restarts only when the requested track differs from the recorded one, or matches but has
        // stopped; calling twice with a clip that is playing does nothing the second time.
        if (levelMusicPlaying == string.Empty || levelMusicPlaying != clip.name)
        {
            if (BackgroundMusic)
            {
                BackgroundMusic.GetComponent<PooledSound>().Destroy();
            }

            playMusic(clip, Camera.main.transform.position);   
            // Recorded even when music is disabled and nothing starts; a later call with the same
            // clip then finds no playing music and tries again.
            levelMusicPlaying = clip.name;
        }
        else if (!isMusicPlaying())
        {
            playMusic(clip, Camera.main.transform.position);
            levelMusicPlaying = clip.name;
        }
    }

    public void playMusic(AudioClip clip, Vector3 pos)
    {
        if (SaveProgress.IsMusicEnabled())
        {
            playSound(clip, Camera.main.transform.position, true, true);
        }
    }

    /// <summary>
    /// Plays a sound at the camera's position.
    /// </summary>
    public void playSound(AudioClip clip)
    {
        playSound(clip, Camera.main.transform.position, false);
    }

    /// <summary>
    /// Plays a sound at a given position in world space.
    /// </summary>
    public void playSound(AudioClip clip, Vector3 pos, bool loop, bool isMusic=false, float volume=1f)
    {
        PooledSound sound = null;
        // Reading pool.Count also creates the list, so _pool is non-null in the loop below.
        if (pool.Count > 0)
        {

            // Keeps the last match in the pool, skipping entries destroyed since they were pooled.
            foreach (PooledSound sc in _pool)
            {
                if (sc != null && sc.name == clip.name)
                {
                    sound = sc;
                }
            }

            if (sound != null)
            {
                pool.Remove(sound);
                sound.gameObject.SetActive(true);
            }
            else
            {
                // With no match, a new sound is created and, when the singleton exists, parented
                // under it so it lives on across scene loads with it.
                sound = PooledSound.Create();
                if (instance != null)
                {
                    sound.transform.parent = instance.gameObject.transform;
                }
            }
        }
        else
        {
            sound = PooledSound.Create();
            if (instance != null)
            {
                sound.transform.parent = instance.gameObject.transform;
            }
        }

        if (!loop)
        {
            sound.Play(clip, pos, volume);
        }
        else
        {
            if (isMusic)
            {
                // Only looping music becomes BackgroundMusic, which the stop, volume and
                // isMusicPlaying methods read.
                BackgroundMusic = sound;
                sound.Playloop(clip, pos, volume);
            }
            else
            {
                sound.PlayFXLoop(clip, pos, volume);
            }           
        }
    }

    public void put(PooledSound sound)
    {
        sound.gameObject.SetActive(false);
        pool.Add(sound);
    }
    public void putLoop(PooledSound sound)
    {
        // Unlike put, the sound stays active and is never offered for reuse by playSound.
        looping.Add(sound);
    }

    public void clear()
    {
        pool.Clear();
    }

    public void SetBackgroundMusicVolume(float vol)
    {
        if (BackgroundMusic != null)
        {
            BackgroundMusic.GetComponent<AudioSource>().volume = vol;
        }
    }

    public bool isMusicPlaying()
    {
        return BackgroundMusic != null ? BackgroundMusic.GetComponent<AudioSource>().isPlaying : false;
    }
    public float GetMusicVolume()
    {
        return BackgroundMusic != null ? BackgroundMusic.GetComponent<AudioSource>().volume : 0f;
    }

    public GameObject poolGameObject {
        get {
            if (_poolGameObject == null) {
                _poolGameObject = new GameObject("Sound Pool");
                _poolGameObject.AddComponent<SoundManager>();
            }
            return _poolGameObject;
        }
    }

    public List<PooledSound> pool {
        get {
            if (_pool == null)
            {
                _pool = new List<PooledSound>();
            }
            return _pool;
        }
    }

    public List<PooledSound> looping
    {
        get
        {
            if (_looping == null)
            {
                _looping = new List<PooledSound>();
            }
            return _looping;
        }
    }

    public void StopAllPoolSounds()
    {
        // Pooled sounds are stopped and then dropped from the list, so they are not reused.
        for(int i=0; i < pool.Count; i++)
        {
            pool[i].StopSound();
        }

        clear();
    }


    public void StopAllLoopingSounds()
    {
        for (int i = 0; i < looping.Count; i++)
        {
            looping[i].StopSound();
        }

        looping.Clear();
    }
}
