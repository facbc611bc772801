using UnityEngine;

/// <summary>
/// Copies the PlayerView texture onto this renderer every frame.
/// </summary>
public class WindowVideo : MonoBehaviour 
{
	Renderer _playerViewRenderer;
	Renderer _renderer;

	// Use this for initialization
	void Awake () 
	{
		_renderer = GetComponent<Renderer> ();
	}//End Awake

	void Start()
	{
		// If PlayerView is not found, Update does nothing.
		GameObject go = GameObject.Find ("/Globals/Video Frame/PlayerView");
		if (go != null) 
		{
			_playerViewRenderer = go.GetComponent<Renderer> ();
		}
	}//End Start

	// Update is called once per frame
	void Update () 
	{
		if (_playerViewRenderer == null)
			return;

		_renderer.material.mainTexture = _playerViewRenderer.material.mainTexture;
	}//End Update
}//End WindowVideo
