/*
 * Drives a menu that one player can use hands-free. Update steps the selection through the current
 * panel's interactable buttons once per delay. Selected reports a click when the tracked player
 * holds a hand above its shoulder for over a second or Space is pressed, and ClickSelection then
 * invokes the highlighted button. ChangePanel and LoadLevel are public handlers that buttons can
 * call, panels are shown or hidden by moving them, and menuEnabled stops cycling and clicking once
 * a level starts loading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using BBBInterface;

public class MainMenu : MonoBehaviour {

    private float time;
    private float delay = 1;
    private int currentPanel;
    private int selection;

    public RectTransform[] panels;
    private Vector2 panelPos;

    private Client kinect;
    /// <summary>
    /// armRaised starts true, so a hand that is already up when the menu opens must be lowered
    /// before it can select.
    /// </summary>
    private bool armRaised = true;
    private bool armUp;
    private float armTime;

    public AudioClip UISfx;
    public AudioClip introMusic;
    public AudioClip loopMusic;
    public CanvasGroup fadeCG;

    private bool menuEnabled = false;

    private void Start() {
        kinect = FindObjectOfType<Client>();
        if (loopMusic) {
            SoundManager.instance.SetMusic(introMusic, loopMusic);
        }
        menuEnabled = true;
        HighlightSelection();
        for (int i = 0; i < panels.Length; i++) {
            HidePanel(i);
        }
        ShowPanel(0);
        if (fadeCG) {
            UIEffects.FadeOut(fadeCG, 1, this);
        }
    }

    private void Update() {
        if (menuEnabled) {
            // Auto-advance pauses while an arm is up, so the highlighted item does not move during
            // the one-second hold.
            if (Time.time - time > delay && !armUp) {
                // Find next item
                bool searching = false;
                int tries = 0;
                do {
                    selection = (selection + 1) % panels[currentPanel].childCount;
                    searching = false;
                    Button b = panels[currentPanel].GetChild(selection).GetComponent<Button>();
                    if (b == null) {
                        searching = true;
                    } else if (!b.interactable) {
                        searching = true;
                    }
                } while (searching && ++tries < panels[currentPanel].childCount);

                HighlightSelection();
                time = Time.time;
            }

            if (Selected()) {
                ClickSelection();
            }
        }
    }

    /// <summary>
    /// max is the larger vertical offset of either hand above its shoulder, or -1 when no player is
    /// found. A negative value resets the hold, and a positive value starts it only after the arm
    /// was lowered.
    /// </summary>
    private bool Selected() {
        bool b = false;

        float max = -1;
        if (kinect.P1Found) {
            Vector3 d1 = kinect.P1RHand - kinect.P1RShoulder;
            Vector3 d2 = kinect.P1LHand - kinect.P1LShoulder;
            max = Mathf.Max(d1.y, d2.y);
        }

        if (max < 0) {
            armRaised = false;
            armTime = 0;
            armUp = false;
        }

        if (Input.GetKeyDown(KeyCode.Space)) {
            b = true;
            armRaised = true;
        }

        if (max > 0 && !armRaised) {
            armUp = true;
        }

        if (armUp) {
            armTime += Time.deltaTime;
            if (armTime > 1) {
                b = true;
                armTime = 0;
                armRaised = true;
                armUp = false;
                time = Time.time;
            }
        }
        return b;
    }

    public void ChangePanel(int newPanel) {
        HidePanel(currentPanel);
        currentPanel = newPanel;
        ShowPanel(currentPanel);
        selection = 0;

        // The extra second means that, with delay 1, the first auto-advance on a new panel comes
        // after two seconds.
        time = Time.time + 1;

        HighlightSelection();
    }

    private void HighlightSelection() {
        Button b = panels[currentPanel].GetChild(selection).GetComponent<Button>();
        if (b && menuEnabled) {
            b.Select();
        }
    }

    private void ClickSelection() {
        Button b = panels[currentPanel].GetChild(selection).GetComponent<Button>();
        if (b) {
            b.onClick.Invoke();
        }
    }

    private void HidePanel(int p) {
        panels[p].localPosition = new Vector2(-2000, 0);
    }

    private void ShowPanel(int p) {
        panels[p].localPosition = new Vector2(0, 0);
    }

    public void LoadLevel(string s) {
        menuEnabled = false;
        StartCoroutine(LoadLevelCR(s));
    }

    private IEnumerator LoadLevelCR(string s) {
        if (fadeCG) {
            UIEffects.FadeIn(fadeCG, 1, this);
            yield return new WaitForSeconds(1);
        }

        SceneManager.LoadScene(s);
    }

    public void SetCurrentBootle(int b) {
    }

    public void ExitGame() {
        Application.Quit();
    }

}
