using UnityEngine;

[System.Serializable]
public class Stuff {
	public Item_Infos Weapon;
	public Item_Infos Armor;
	
	public Item_Infos Weapon_Rune;
	public Item_Infos Armor_Rune;
	
	/// <summary>
	/// Stuff is not a MonoBehaviour, so Unity never calls these.
	/// </summary>
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
