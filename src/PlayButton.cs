using UnityEngine;

/// <summary>
/// Starts the game once; the flag blocks repeated clicks during the fade.
/// </summary>
public class PlayButton : MonoBehaviour {

  private bool waiting = true;
  
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
  
  void OnMouseDown(){
    if(waiting){
      // Party, pets and items are stored before the scene load begins.
      FindObjectOfType<PreparationController>().Leave();

      CameraFade.StartAlphaFade( Color.white, false, 2.0f, 0.0f, ()=>{Application.LoadLevel("GameState");} );
      waiting = false;
    }
  }
}
