/*
 * Closes the application when the object's collider is clicked.
 */
using UnityEngine;

public class QuitButton : MonoBehaviour {

	void OnMouseDown() {
		Application.Quit();
	}
}
