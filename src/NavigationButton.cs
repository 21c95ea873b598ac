using UnityEngine;

public class NavigationButton : MonoBehaviour
{
	public string StateToStartOnClick;
	/// <summary>
	/// Cleared on the first click, so repeated clicks during the fade cannot start a second fade or
	/// a second level load.
	/// </summary>
	bool waiting = true;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	void OnMouseUpAsButton ()
	{
		if (waiting)
		{
			// The level loads only from the fade's completion callback.
			CameraFade.StartAlphaFade( Color.white, false, 2f, 0f, () => { Application.LoadLevel(StateToStartOnClick); } );
			waiting = false;
		}
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}
