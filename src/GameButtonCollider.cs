/*
 * Turns clicks and hovers on this collider into game actions chosen by the Function string. Each
 * event looks up GameController or PopupManager again.
 */
using UnityEngine;

public class GameButtonCollider : MonoBehaviour
{
		public string Function;
		
		private void OnMouseDown ()
		{




				switch (Function) {
				case "Pause":
						FindObjectOfType<GameController> ().pause ();
						break;
				case "UnPause":
						FindObjectOfType<GameController> ().unpause ();
						break;
				case "Quit":
						FindObjectOfType<GameController> ().GameOver (false);
						break;
				case "Ultra":
				// A zero time scale blocks Ultra clicks but not Pause, UnPause or Quit.
				if(Time.timeScale == 0){
					return;
				}
						FindObjectOfType<GameController> ().DetectUltra ();
						break;
				}
		}

	private void OnMouseOver(){
		if (Time.timeScale == 0) {
			return;		
		}
		if(Function == "Ultra"){
			FindObjectOfType<PopupManager>().DisplayInfos(FindObjectOfType<GameController> ().GetSelectedAdventurer()._info.Ultra,10);		
		}
	}

	/// <summary>
	/// Hides the popup for any Function, not only Ultra, unless time scale is zero.
	/// </summary>
	private void OnMouseExit(){
		if (Time.timeScale == 0) {
			return;		
		}
		FindObjectOfType<PopupManager>().HideInfos();
	}
}
