using UnityEngine;
using UnityEngine.UI;

public class JetpackUIManager : MonoBehaviour {
	public static JetpackUIManager instance;		// Singleton
	public Text distanceText;		// Score and high score
	public Text hiScoreText;
	public Text finalScoreText;		// Latest score
	public CanvasGroup tryAgainPanel;		// Panel shown when game over
	public Image tryAgainTimer;		// Edges filled as timer progresses
	public Animator fadeAnim;		// Animate fade out screen
	public Animator scoreAnim;		// Animate new score update
	public Animator summaryAnim;		// Animate score entrance

	private int oldScore = 0;

	void Awake() {
		// The first instance wins. Later ones destroy their whole GameObject, not just this
		// component.
		if (instance == null) {
			instance = this;
		} else {
			Destroy (gameObject);
		}
	}

	void Update () {
		
	}

	/**
	 * Fade out effect on game restart or exit
	 */
	public void FadeOut () {
		// The trigger name must match the animator parameter, which is "fadeIn" even though this
		// fades out.
		fadeAnim.SetTrigger ("fadeIn");
	}

	/**
	 * Increase score text and play effect
	 */
	public void SetDistanceText (int dist) {
		// The animation plays only when the score rises past the highest value shown so far.
		if (dist > oldScore) {
			scoreAnim.SetTrigger ("ScoreInc");
			oldScore = dist;
		}
		distanceText.text = "Score: " + dist.ToString ();
	}

	/**
	 * Sets high score and display
	 */
	public void SetHiScoreText (int dist) {
		hiScoreText.text = "HiScore: " + dist.ToString ();
	} 

	/**
	 * Plays score affect
	 */
	public void ShowSummary (int score) {
		finalScoreText.text = score.ToString ();
		summaryAnim.SetTrigger ("Show");
	}

	/**
	 * Shows try again panel
	 */
	public void ShowTryAgainPanel () {
		tryAgainPanel.alpha = 1f;
	}

	/**
	 * Fills up timer to show how long you have to decide end or restart
	 */
	public void SetTryAgainTimer (float fill) {
		// fillAmount expects 0 to 1.
		tryAgainTimer.fillAmount = fill;
	}
}
