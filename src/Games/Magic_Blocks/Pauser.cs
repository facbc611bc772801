/*
 * Pauses the game when a tracked player goes missing and resumes it once a player holds a hand
 * above the shoulder or Space is pressed. Once KinectData.instance.okGo is set, Update calls
 * HandlePlayerChange on a lost player, the p key or the client's lost events. That freezes
 * Time.timeScale, pauses audio and starts coroutines that pulse the hand icon, enlarge the player
 * video, cycle messages and wait for confirmation. The coroutines time themselves with
 * Time.realtimeSinceStartup or WaitForSecondsRealtime because scaled time stands still while
 * paused. Most of their loops end when Unpause clears the paused flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class Pauser : MonoBehaviour {

    public GameObject HandRaiseIcon;
    public VideoFrameController playerViewController;
    public BBBInterface.Client kinect;

    public AudioSource noOneThere;
    public AudioSource raiseYourHand;
    public AudioSource handRaisedSFX;
    public AudioSource pausedSFX;
    public AudioSource bgMusic;

    public Text pauseText;
    public CanvasGroup pauseTextBox;
    public CanvasGroup pauseUI;

    /// <summary>
    /// Shown in turn while paused. Must hold at least one entry, since the index is taken modulo
    /// its length.
    /// </summary>
    public string[] pauseMessages;

    /// <summary>
    /// Seconds without a confirmed raised hand before a voice prompt plays; the timer restarts
    /// after each prompt.
    /// </summary>
    public float delayHandRaiseReminder;
    public float delayHandRaiseDebounce;
    /// <summary>
    /// Seconds each pause message stays fully visible before it fades to the next one.
    /// </summary>
    public float delayPauseMessageSwitch;

	/// <summary>
	/// Sources this class paused or turned down, so UnpauseAudio restores exactly those and no
	/// others.
	/// </summary>
	private List<AudioSource> _pausedAudioSources;
    private bool _handRaised;
    public bool paused { get; private set; }

    /// <summary>
    /// Guards the event subscription so the handlers are added once, not every frame.
    /// </summary>
    private bool connected = false;
    private void Awake() {
        // The pause UI stays invisible until Update sees okGo.
        pauseUI.alpha = 0;
		_pausedAudioSources = new List<AudioSource> ();
        _handRaised = false;
    }

    // Use this for initialization
    void Start () {
    }

    // Update is called once per frame
    void Update() {
        if (KinectData.instance.okGo)
        {
            pauseUI.alpha = 1;
            // Checked every frame, so this fires repeatedly while a player is missing;
            // HandlePlayerChange ignores the calls made while already paused.
            if (!kinect.P1Found || ((!kinect.P2Found && kinect.NumPlayers == 2) || Input.GetKeyDown("p")))
            {
                HandlePlayerChange();
            }
            if (!connected)
            {
                kinect.HandleP1Lost += HandlePlayerChange;
                kinect.HandleP2Lost += HandlePlayerChange;
                connected = true;
            }
        }
    }

    public void HandlePlayerChange()
    {
        Debug.Log("PLAYER LOST");
        // Pause sets paused before the coroutines start, so their paused-gated loops run and any
        // later call skips this block.
        if (!paused) {
            Pause();
            _handRaised = false;

            StartCoroutine(ShowPausedHandIcon());
            playerViewController.EnlargeVideo();
            StartCoroutine(RotateTextBoxMessage());
            StartCoroutine(ShowTextBox(1f));
            StartCoroutine(WaitForNewPlayer());
        }
    }

	public void Pause() {
        if (!paused) { 
            paused = true;
            Time.timeScale = 0;
            PauseAudio();
            // Played after PauseAudio has scanned the playing sources, so this sound is not caught
            // and paused itself.
            pausedSFX.Play();
            kinect.PauseGamePlay();
        }
	}

	public void Unpause() {
        // Time scale and audio are restored before paused is cleared. Clearing it ends the message
        // loop and any pulse step still running.
        if (paused) { 
            Time.timeScale = 1;
		    UnpauseAudio ();
            paused = false;
            kinect.ResumeGamePlay();
        }
	}

	private void PauseAudio() {
		// Every AudioSource in the scene is scanned, and only the ones playing are touched.
		UnityEngine.Object[] audioSources = UnityEngine.Object.FindObjectsOfType(typeof(AudioSource));
		if (audioSources != null) {
			for (int i = 0; i < audioSources.Length; i++) {
				AudioSource current = (AudioSource)audioSources[i];
                if (current.isPlaying)
                {
                    if (current == bgMusic)
                    {
                        // Background music keeps playing at a quarter volume instead of stopping.
                        // UnpauseAudio multiplies by 4, so 0.8 becomes 0.2 and then 0.8 again.
                        current.volume = current.volume * 0.25f;
                    }
                    else
                    {
                        current.Pause();
                    }
                    _pausedAudioSources.Add(current);
                }
			}
		}
	}

	private void UnpauseAudio() {
        for (int i = 0; i < _pausedAudioSources.Count; i++) { 
            // Unity's bool check skips sources destroyed while paused.
            if (_pausedAudioSources[i]) {
                if (_pausedAudioSources[i] == bgMusic)
                {
                    _pausedAudioSources[i].volume = _pausedAudioSources[i].volume * 4;
                }
                else
                {
                    _pausedAudioSources[i].UnPause();
                }

            }
        }
        // Cleared so the next pause starts from an empty list.
        _pausedAudioSources.Clear();
	}


    /// <summary>
    /// Fades the icon's alpha to 1 over 0.5 s. It then pulses the scale from 1 to 0.8 and back,
    /// 0.25 s each way, until a hand is confirmed. Finally it fades the icon back to its starting
    /// colour.
    /// </summary>
    private IEnumerator ShowPausedHandIcon() {
        Debug.Log("HAND ICON !!!");
        float elapsedTime = 0;
        float startTime = Time.realtimeSinceStartup;
        float scaleTime = 0.25f;
        float fadeTime = 0.5f;

        Image image = HandRaiseIcon.GetComponent<Image>();

        Color start = image.color;
        Color end = start;
        end.a = 1;
        
        // Only x and y are overridden; z keeps the icon's current value.
        Vector3 smallScale = HandRaiseIcon.transform.localScale;
        Vector3 largeScale = HandRaiseIcon.transform.localScale;
        smallScale.x = 0.8f;
        smallScale.y = 0.8f;
        largeScale.x = 1f;
        largeScale.y = 1f;
        HandRaiseIcon.transform.localScale = largeScale;

        while(elapsedTime < fadeTime) {
            elapsedTime = Mathf.Min(Time.realtimeSinceStartup - startTime, fadeTime);
            image.color = Color.Lerp(start, end, elapsedTime / fadeTime); 

            yield return null;
        }

        while (!_handRaised) { 
            elapsedTime = 0;
            startTime = Time.realtimeSinceStartup;
            // Each half of the pulse also stops early once the game is no longer paused.
            while (elapsedTime < scaleTime && paused) {
                elapsedTime = Mathf.Min(Time.realtimeSinceStartup - startTime, scaleTime);
                HandRaiseIcon.transform.localScale = Vector3.Lerp(largeScale, smallScale, elapsedTime / scaleTime);
                yield return null;
            }
            elapsedTime = 0;
            startTime = Time.realtimeSinceStartup;
            while (elapsedTime < scaleTime && paused) {
                elapsedTime = Mathf.Min(Time.realtimeSinceStartup - startTime, scaleTime);
                HandRaiseIcon.transform.localScale = Vector3.Lerp(smallScale, largeScale, elapsedTime / scaleTime);
                yield return null;
            }

            yield return null;
        }

        elapsedTime = 0;
        startTime = Time.realtimeSinceStartup;
        while (elapsedTime < fadeTime) {
            elapsedTime = Mathf.Min(Time.realtimeSinceStartup - startTime, fadeTime);
            image.color = Color.Lerp(end, start, elapsedTime / fadeTime);

            yield return null;
        }
    }

    /// <summary>
    /// Waits for the video enlarge to finish, then polls each frame for a confirmation. A reminder
    /// plays after every delayHandRaiseReminder seconds without one.
    /// </summary>
    private IEnumerator WaitForNewPlayer() {
        while (playerViewController.animating) {
            yield return null;
        }

        TimeSpan handRaiseTimeout = TimeSpan.FromSeconds(delayHandRaiseReminder);
        // DateTime.Now is wall-clock time, so the timeout still advances while timeScale is 0.
        DateTime timeoutStart = System.DateTime.Now;

        while (!_handRaised) { 
            if (System.DateTime.Now - timeoutStart > handRaiseTimeout) { 
                // With nobody tracked, noOneThere plays; otherwise raiseYourHand plays. Waiting
                // out the clip length keeps prompts from overlapping.
                if (!PlayersFound()) { 
                    noOneThere.Play();
                    yield return new WaitForSecondsRealtime(noOneThere.clip.length);
                }
                else { 
                    raiseYourHand.Play();
                    yield return new WaitForSecondsRealtime(raiseYourHand.clip.length);
                }
                timeoutStart = System.DateTime.Now;
            }

            // A raised hand must still be raised after 0.5 real seconds to count, so a brief flick
            // is ignored.
            if (PlayerRaisingHand()) {
                yield return new WaitForSecondsRealtime(0.5f);

                if (PlayerRaisingHand()) { 
                    _handRaised = true;
                }
            }
            else if (!Input.GetKeyDown(KeyCode.Space)) {
                yield return null;
            }


            // Space confirms without any tracked hand.
            if (Input.GetKeyDown(KeyCode.Space)) {
                _handRaised = true;
            }
            else { 
                yield return null;
            }
        }

			handRaisedSFX.Play ();
        // The resume sequence runs as its own coroutine, and this one ends here.
        StartCoroutine(HandleNewPlayerConfirmed());
    }

    /// <summary>
    /// Fades the text box out and shrinks the video, then waits for the shrink to finish before
    /// Unpause restarts time.
    /// </summary>
    private IEnumerator HandleNewPlayerConfirmed() {
        StartCoroutine(ShowTextBox(0));
        playerViewController.ShrinkVideo();
        while (playerViewController. animating) {
            yield return null;
        }

        Unpause();
    }

    /// <summary>
    /// Fades the text box from its current alpha to endAlpha over 0.5 s of real time; 1 shows it
    /// and 0 hides it.
    /// </summary>
    private IEnumerator ShowTextBox(float endAlpha) {
        float elapsedTime = 0;
        float startTime = Time.realtimeSinceStartup;
        float fadeTime = 0.5f;

        float startAlpha = pauseTextBox.alpha;

        while(elapsedTime < fadeTime) {
            elapsedTime = Mathf.Min(Time.realtimeSinceStartup - startTime, fadeTime);
            pauseTextBox.alpha = Mathf.Lerp(startAlpha, endAlpha, elapsedTime / fadeTime); 

            yield return null;
        }
    }

    /// <summary>
    /// Shows the first message. While paused holds, each message stays delayPauseMessageSwitch
    /// seconds, fades out over 0.2 s, is swapped for the next, and fades in. With three messages
    /// the index runs 0, 1, 2, 0 and so on.
    /// </summary>
    private IEnumerator RotateTextBoxMessage() {
        float elapsedTime = 0;
        float startTime = Time.realtimeSinceStartup;
        float fadeTime = 0.2f;

        int messageIndex = 0;
        int messageCount = pauseMessages.Length;

        pauseText.text = pauseMessages[messageIndex++ % messageCount];

        Color fullAlpha = pauseText.color;
        fullAlpha.a = 1;
        Color noAlpha = fullAlpha;
        noAlpha.a = 0;

        while (paused) {
            elapsedTime = 0;
            startTime = Time.realtimeSinceStartup;
            while (elapsedTime < delayPauseMessageSwitch && paused) {
                elapsedTime = Mathf.Min(Time.realtimeSinceStartup - startTime, delayPauseMessageSwitch);
                yield return null;
            }

            elapsedTime = 0;
            startTime = Time.realtimeSinceStartup;
            while(elapsedTime < fadeTime && paused) {
                elapsedTime = Mathf.Min(Time.realtimeSinceStartup - startTime, fadeTime);
                pauseText.color = Color.Lerp(fullAlpha, noAlpha, elapsedTime / fadeTime); 

                yield return null;
            }
            
            pauseText.text = pauseMessages[messageIndex++ % messageCount];

            elapsedTime = 0;
            startTime = Time.realtimeSinceStartup;
            while (elapsedTime < fadeTime && paused) {
                elapsedTime = Mathf.Min(Time.realtimeSinceStartup - startTime, fadeTime);
                pauseText.color = Color.Lerp(noAlpha, fullAlpha, elapsedTime / fadeTime); 

                yield return null;
            }
        }
    }

    /// <summary>
    /// One-player sessions need only player 1 to be tracked; otherwise both players must be.
    /// </summary>
    private bool PlayersFound()
    {
        if (kinect.NumPlayers == 1)
        {
            return kinect.P1Found;
        }

        return kinect.P1Found && kinect.P2Found;
    }

    /// <summary>
    /// With two players, both must be tracked, and either one raising a hand counts.
    /// </summary>
    private bool PlayerRaisingHand() {
        if (kinect.NumPlayers == 1) {
            return P1RaisingHand();
        }
        else if (kinect.P1Found && kinect.P2Found) {
            return P1RaisingHand() || P2RaisingHand(); 
        }

        return false;
    }

    private bool P1RaisingHand() {
        if (kinect.P1Found) { 
            // A hand counts as raised when either hand's y is above the y of the shoulder on the
            // same side.
            if (kinect.P1LHand.y > kinect.P1LShoulder.y || kinect.P1RHand.y > kinect.P1RShoulder.y) {
                return true;
            }
        }
        return false;
    }

    private bool P2RaisingHand() {
        if (kinect.P2Found) { 
            if (kinect.P2LHand.y > kinect.P2LShoulder.y || kinect.P2RHand.y > kinect.P2RShoulder.y) {
                return true;
            }
        }
        return false;
    }
}
