/*
 * Hides the system pointer and moves this object's sprite to the mouse position each frame as a
 * replacement cursor; on iPhone and Android the sprite starts hidden, and Show reveals it there
 * only when forced.
 */
using UnityEngine;

public class Cursor : MonoBehaviour {

	// Use this for initialization
	void Start() {

        Screen.showCursor = false;

        if ((Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android))
            GetComponent<SpriteRenderer>().enabled = false; 
    }

  // Update is called once per frame
  void Update()
  {
        // Reapplied every frame so the system pointer stays hidden.
        Screen.showCursor = false;

        transform.position = new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y, 0);

    }

  public void Show(bool force = false)
  {
    if (!force && (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android))
      GetComponent<SpriteRenderer>().enabled = false;
    else
      GetComponent<SpriteRenderer>().enabled = true;
  }
}
