using UnityEngine;

public class Animation_Items : MonoBehaviour
{
	public Sprite[] WeaponsSprites;

	/// <summary>
	/// Linear search by sprite name. The first match wins, and an unknown name returns null.
	/// </summary>
	public Sprite GetWeaponSpriteWithId( string n)
	{
		foreach (Sprite sprite in WeaponsSprites)
		{
			if (sprite.name == n)
				return sprite;
		}
		return null;
	}

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
