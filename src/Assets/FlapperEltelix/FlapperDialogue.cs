/*
 * Fades a dialogue canvas in while FlyingBootle stays inside this trigger and out after it leaves,
 * at 2 alpha per second (a full fade takes 0.5 s). Once SetComplete replaces the text, the canvas
 * stays faded in.
 */
using UnityEngine;
using UnityEngine.UI;

public class FlapperDialogue : MonoBehaviour
{
	public CanvasGroup cg;

	bool triggered = false;
	bool complete = false;

	public string speaker;
	// Update is called once per frame
	void Update () 
	{
		float a = cg.alpha;
		if(triggered || complete)
		{
			a = Mathf.Clamp(a+Time.deltaTime*2f, 0,1);
		}	
		else
		{
			a = Mathf.Clamp(a-Time.deltaTime*2f, 0,1);
		}
	
		cg.alpha = a;

		// triggered is cleared every frame and set again by OnTriggerStay2D, so the fade-out
		// begins as soon as stay calls stop.
		triggered = false;
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		if(other.name == "FlyingBootle")
		{
			GlobalLogger.logger.Log(string.Format("{0} is speaking to player", speaker));
		}
	}

	void OnTriggerStay2D(Collider2D col)
	{
		if(col.name == "FlyingBootle")
		{
			triggered = true;
		}
	}

	public void SetComplete(string newMsg)
	{	
		cg.GetComponentInChildren<Text>().text = newMsg;
		complete = true;
	}
}
