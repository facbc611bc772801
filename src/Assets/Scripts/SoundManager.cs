/*
 * Plays sound effects and intro-then-loop music for the whole game through one persistent
 * instance. Awake keeps the first SoundManager across scene loads and takes its first two
 * AudioSources as the intro and loop players. SetMusic fades both out, swaps the clips and fades
 * back in, and WaitForIntroFinish starts the loop once the intro ends. The _stopMusic flag is
 * shared by StopMusic, PlayMusic and the waiting coroutine, and it keeps the loop from starting
 * after music is stopped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour {

    private AudioSource sfxSource;
    private AudioSource musicIntroSource;
    private AudioSource musicLoopSource;

    public float minPitch = 1;
    public float maxPitch = 1;

    private bool _stopMusic;

    public static SoundManager instance = null;

    private void Awake() {
        if (instance == null) {
            instance = this;
            DontDestroyOnLoad(gameObject);
        } else {
            Destroy(gameObject);
        }
        // The GameObject needs at least three AudioSource components, in the order intro, loop,
        // effects.
        musicIntroSource = transform.GetComponents<AudioSource>()[0];
        musicLoopSource = transform.GetComponents<AudioSource>()[1];
        sfxSource = transform.GetComponents<AudioSource>()[2];
    }

    public void PlaySfx(AudioClip sfx) {
        PlaySfx(sfx, 1);
    }

    public void PlaySfx(AudioClip sfx, float pitch) {
        // Each effect gets its own instance of the SfxPrefab resource, so several effects can play
        // at once.
        GameObject g = (GameObject)Instantiate(Resources.Load("SfxPrefab"));
        AudioSource a = g.transform.GetComponent<AudioSource>();
        a.clip = sfx;
        a.pitch = pitch;
        a.Play();
    }

    public void RandomiseSfx(params AudioClip[] sfx) {
        int i = UnityEngine.Random.Range(0, sfx.Length);
        // With the default minPitch and maxPitch of 1, every pitch is 1.
        float p = UnityEngine.Random.Range(minPitch, maxPitch);
        PlaySfx(sfx[i], p);
    }

    public void RandomiseSfxNote(AudioClip sfx) {
        float g = 1.0594631f;
        // The pitch is one of five powers of g, from g^0 = 1 up to g^7.
        float[] pitches = new float[] { Mathf.Pow(g, 0), Mathf.Pow(g, 2), Mathf.Pow(g, 4), Mathf.Pow(g, 5), Mathf.Pow(g, 7) };
        int i = UnityEngine.Random.Range(0, pitches.Length);
        float p = pitches[i];
        PlaySfx(sfx, p);
    }

    public void SetMusic(AudioClip introMusic, AudioClip loopMusic) {
        StartCoroutine(ChangeMusic(introMusic, loopMusic));
    }

    private IEnumerator ChangeMusic(AudioClip introMusic, AudioClip loopMusic) {     
        float vol = 1;
        float time = 1f;
        while (vol >= 0) {
            vol -= Time.deltaTime / time;
            musicIntroSource.volume = vol;
            musicLoopSource.volume = vol;
            yield return null;
        }

        _stopMusic = false;
        musicIntroSource.clip = introMusic;
        musicLoopSource.clip = loopMusic;
        if (introMusic != null) {
            musicIntroSource.Play();
            StartCoroutine(WaitForIntroFinish());
        } else {
            musicLoopSource.Play();
        }

        
        vol = 0;

        vol = 0;
        while (vol <= 1) {
            vol += Time.deltaTime / time;
            musicIntroSource.volume = vol;
            musicLoopSource.volume = vol;
            yield return null;
        }

        // The fade-in loop ends once vol passes 1, so the volumes are set back to exactly 1.
        musicIntroSource.volume = 1;
        musicLoopSource.volume = 1;
    }

    public void StopMusic() {
        _stopMusic = true;
        musicIntroSource.Stop();
        musicLoopSource.Stop();
    }

    public void PlayMusic() {
        _stopMusic = false;
        if (musicIntroSource.clip != null) {
            musicIntroSource.Play();
            StartCoroutine(WaitForIntroFinish());
        } else {
            musicLoopSource.Play();
        }
    }

    private IEnumerator WaitForIntroFinish() {
        // Waits first for the intro to start, then for it to stop, and plays the loop only if
        // StopMusic was not called in the meantime.
        while (!musicIntroSource.isPlaying && !_stopMusic) {
            yield return null;
        }
        while (musicIntroSource.isPlaying && !_stopMusic) {
            yield return null;
        }
        if (!_stopMusic) {
            musicLoopSource.Play();
        }

    }
}
