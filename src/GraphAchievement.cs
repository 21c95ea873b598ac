using UnityEngine;

/// <summary>
/// The GameObject's name is both the localisation key and the PlayerPrefs key, so scene objects
/// must be named like the keys "achievement0".."achievement9" that GameOverController sets.
/// </summary>
public class GraphAchievement : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		transform.FindChild("achText").GetComponent<LocText>().UpdateText(name);

		// A missing key reads as 0, so the crown stays hidden until the achievement is unlocked.
		if (PlayerPrefs.GetInt(name) == 0)
			transform.FindChild("CrownPic").GetComponent<SpriteRenderer>().enabled = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
