using UnityEngine;

public class FadeFromWhite : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
       // Fades in from the white that NavigationButton fades to before loading a scene.
       CameraFade.StartAlphaFade(Color.white, true, 2);
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}
