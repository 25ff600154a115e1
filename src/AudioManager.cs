/*
 * Keeps one persistent AudioManager that builds AudioSources by name from the inspector's Sound
 * and Music tables. Sounds go through the static MakeSource, and non-looping ones are destroyed
 * after their clip length. Music uses two slots: slot 0 picks a random track that differs from the
 * last and reshuffles when the clip ends, while slot 1 plays a single track. Settings loaded from
 * PlayerPrefs gate playback: a sound setting of 1 creates no sources, a music setting of 2 skips
 * music, and 1 plays it at 0.4 volume.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Sound
{
    public string name;
    public AudioClip clip;
    [Range(0, 1)] public float volume = 1f;
    /// <summary>
    /// Copied into spatialBlend, where 0 is fully 2D and 1 fully 3D.
    /// </summary>
    [Range(0, 1)] public float space = 0f;
    /// <summary>
    /// x is the minimum and y the maximum distance. A y of 0 keeps the AudioSource's default
    /// rolloff.
    /// </summary>
    public Vector2 minMaxDist;
    public bool loop;
}

[System.Serializable]
public class Music
{
    public string name;
    public AudioClip clip;
    [Range(0, 1)] public float volume = 1f;
}

public class AudioManager : MonoBehaviour
{
    public Sound[] sounds;
    public Music[] musics;

    /// <summary>
    /// Methods reach state through am. Since duplicates destroy themselves, am is the surviving
    /// instance.
    /// </summary>
    public static AudioManager am;

    private string curTrackName;
    private AudioSource[] music = new AudioSource[2];
    private AudioSource ambo;

    private int soundSetting;
    private int musicSetting;

    private Coroutine trackCo;

    void Awake()
    {
        // The first instance is kept across scene loads. Later ones are destroyed at once and
        // return before reading settings.
        if (am == null)
        {
            DontDestroyOnLoad(gameObject);
            am = this;
        }
        else if (am != this)
        {
            DestroyImmediate(gameObject);
            return;
        }

        // A missing key gives 0, meaning sound and music play at full volume.
        soundSetting = PlayerPrefs.GetInt("Sound", 0);
        musicSetting = PlayerPrefs.GetInt("Music", 0);
    }

    public void StartOverMenu()
    {
        // Replaces the wind ambience. With sound off, MakeSource returns null and ambo becomes
        // null.
        if (am.ambo != null)
            DestroyImmediate(ambo);
        ambo = MakeSource(gameObject, "wind");
    }

    public void StartOverPlay()
    {
        // Cancels any pending shuffle, fade or cleanup before the sources are destroyed and
        // rebuilt.
        StopAllCoroutines();

        if (am.music[0] != null)
            DestroyImmediate(music[0]);
        if (am.music[1] != null)
            DestroyImmediate(music[1]);
        if (am.ambo != null)
            DestroyImmediate(ambo);

        ShuffleMusic();
        ambo = MakeSource(gameObject, "wind");
    }

    public void SoundSetting (int s)
    {
        // The sound setting takes effect at once by rebuilding the ambience. The music setting
        // only applies when a music source is next made.
        soundSetting = s;
        StartOverMenu();
    }

    public void MusicSetting (int m)
    {
        musicSetting = m; // 0, 1, and 2 are the only valid options, naturally
    }

    private void ShuffleMusic ()
    {
        List<string> trackNames = new List<string>();
        trackNames.Add("fox2");
        trackNames.Add("fox4");
        trackNames.Add("darkStar");
        trackNames.Add("fox1b");
        trackNames.Add("fox1aa");
        string nextTrack;
        // Redraws until the track differs from the current one. For example, if "fox2" is playing
        // and drawn again, it draws again. On the first call curTrackName is null, so any track is
        // accepted.
        do {
            nextTrack = trackNames[Random.Range(0, trackNames.Count)];
        } while (nextTrack == am.curTrackName);
        MakeSourceMusic(nextTrack);
        // Recorded even when music is off and no source was made.
        am.curTrackName = nextTrack;

        // The next shuffle fires after the length of music[0]'s clip; with music off there is none.
        if (am.music[0] != null)
            trackCo = StartCoroutine(ShuffleWhenDone());
    }

    public void StartMusic2 ()
    {
        MakeSourceMusic("fox3", 1);
    }

    public void MakeSourceMusic(string name, int which = 0)
    {
        float mult = 1f;
        // With a setting of 1, a track of volume 0.8 plays at 0.32.
        if (am.musicSetting == 2)
            return;
        else if (am.musicSetting == 1)
            mult = 0.4f;

        Music m = System.Array.Find(am.musics, ms => ms.name == name);
        if (m == null)
        {
            Debug.LogWarning("Sound " + name + " wasn't found.");
            return;
        }

        // The slot's source is created once and reused, so a new track swaps its clip in place.
        if (am.music[which] == null)
            am.music[which] = gameObject.AddComponent<AudioSource>();

        am.music[which].clip = m.clip;
        am.music[which].volume = m.volume * mult;
        am.music[which].Play();
    }

    private IEnumerator ShuffleWhenDone ()
    {
        // The wait is the clip length read when the coroutine starts.
        float dur = am.music[0].clip.length;
        yield return new WaitForSeconds(dur);
        ShuffleMusic();
    }

    public static AudioSource MakeSource(GameObject go, string name)
    {
        // Callers get null both when sound is off and when the name is unknown, which logs no
        // warning.
        if (am.soundSetting == 1)
            return null;

        Sound s = System.Array.Find(am.sounds, sound => sound.name == name);
        if (s == null)
        {
            return null;
        }
        AudioSource a = go.AddComponent<AudioSource>();
        a.clip = s.clip;
        a.volume = s.volume;
        a.spatialBlend = s.space;
        a.loop = s.loop;
        if (s.minMaxDist.y != 0)
        {
            a.rolloffMode = AudioRolloffMode.Linear;
            a.minDistance = s.minMaxDist.x;
            a.maxDistance = s.minMaxDist.y;
        }
        a.Play();
        // Only non-looping sources are removed after one clip length. Looping ones stay until
        // destroyed elsewhere.
        if (!s.loop)
            am.KillA(a);

        return a;
    }

    public void KillA (AudioSource a)
    {
        StartCoroutine(KillACo(a));
    }

    private IEnumerator KillACo (AudioSource a)
    {
        float dur = a.clip.length;
        yield return new WaitForSeconds(dur);
        Destroy(a);
    }

    public void FadeMusic(float dur)
    {
        if (am.music[0] != null)
        {
            // Stopping the shuffle keeps a new track from starting after the fade.
            StopCoroutine(trackCo);
            FadeA(music[0], dur);
        }
    }

    public void FadeA(AudioSource a, float dur)
    {
        StartCoroutine(FadeACo(a, dur));
    }

    private IEnumerator FadeACo(AudioSource a, float dur)
    {
        float startV = a.volume;
        // Lowers volume linearly per frame; with dur 2 and t 1 it is half the start. The source is
        // then destroyed, and Unity's null comparison then reports the slot as null.
        for (float t = 0; t < dur; t += Time.deltaTime)
        {
            a.volume = Mathf.Lerp(startV, 0f, t / dur);
            yield return null;
        }
        Destroy(a);
    }
}
