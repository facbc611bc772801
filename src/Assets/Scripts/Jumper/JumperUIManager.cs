/*
 * Keeps one instance reachable through instance and destroys later copies. It shows the try-again
 * panel and sets its timer fill.
 */
using UnityEngine;

public class JumperUIManager : MonoBehaviour {

	public static JumperUIManager instance;

	public CanvasGroup tryAgainPanel;
	public UnityEngine.UI.Image tryAgainTimer;

	void Awake(){

		if (instance == null)
		{
			instance = this;
		}
		else
		{
			Destroy(gameObject);
		}
	}

	// Update is called once per frame
	void Update () {}

	public void ShowTryAgainPanel(){
		tryAgainPanel.alpha = 1;
	}

	public void SetTryAgainTimer(float fill){
		tryAgainTimer.fillAmount = fill;
	}
}
