/*
 * Returns the sprite named "Shoppe" plus the level number, or null.
 */
using UnityEngine;

public class ShoppeCollection : MonoBehaviour
{
	
	public Sprite[] ShoppePics;
	
	public Sprite GetShoppeWithLevel (int lvl)
	{
		foreach (Sprite s in ShoppePics) {
			if (s.name == "Shoppe" + lvl) {
				return s;
			}
		}
		
		return null;
	}
	
}
