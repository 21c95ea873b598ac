using UnityEngine;

/// <summary>
/// Swaps between two sprites on hover. The OnMouse callbacks fire only if the object has a
/// collider.
/// </summary>
public class Hoverable : MonoBehaviour
{
	public Sprite PicOn;
	public Sprite PicOff;

	// Use this for initialization
	void Start ()
	{
	
	}

	void OnMouseEnter()
	{
		GetComponent<SpriteRenderer> ().sprite = PicOn;
	}

	void OnMouseExit()
	{
		GetComponent<SpriteRenderer> ().sprite = PicOff;
	}

	void OnMouseDown()
	{
		// The SoundManager is looked up on every click, so one must exist in the scene.
		FindObjectOfType<SoundManager>().PlaySound("Clic");  
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}
