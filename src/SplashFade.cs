using UnityEngine;

public class SplashFade : MonoBehaviour {
	
	
	
	// Use this for initialization
	void Start () {
		// The callback loads the main menu scene from inside the fade call.
		CameraFade.StartAlphaFade( Color.white, false, 2.0f, 2.0f, ()=>{Application.LoadLevel("MainMenuState");});
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
