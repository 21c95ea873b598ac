/*
 * Makes one event option react to the mouse: hovering shows its Light child and swaps the scroll
 * sprite between picOn and picOff, and a click sends choiceId to the scene's Event.
 */
using UnityEngine;

public class EventChoice : MonoBehaviour
{
	public Sprite picOff;
	public Sprite picOn;
	public int choiceId;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	void OnMouseEnter()
	{
		transform.FindChild("Light").GetComponent<SpriteRenderer>().enabled = true;
		transform.FindChild("scroll").GetComponent<SpriteRenderer>().sprite = picOn;
	}

	void OnMouseExit()
	{
		transform.FindChild("Light").GetComponent<SpriteRenderer>().enabled = false;
		transform.FindChild("scroll").GetComponent<SpriteRenderer>().sprite = picOff;
	}

	void OnMouseDown()
	{
		GameObject.FindObjectOfType<Event>().SolveChoice(choiceId);
	}
}
