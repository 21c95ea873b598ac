/*
 * Inspector-filled sprite arrays, one per kind of art, each with a lookup that returns the first
 * sprite whose name equals the id exactly, or null if none matches. Every lookup scans its array
 * linearly, so duplicate names resolve to the earliest entry.
 */
using UnityEngine;

public class SpriteCollection : MonoBehaviour
{
	
	public Sprite[] AnimatedItems;
	public Sprite[] ItemIcons;
	public Sprite[] Specials;
	public Sprite[] Stances;
	public Sprite[] Portraits;
	public Sprite[] Alterations;
	public Sprite[] Events;
	public Sprite[] SkillIcons;
	public Sprite[] MiniSkillIcons;
	public Sprite[] MonsterIcons;
	public Sprite[] TotemIcons;
	public Sprite[] AdventurersStills;
	
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	/// <summary>
	/// Exact, case-sensitive match on Sprite.name. A null id matches nothing and returns null.
	/// </summary>
	public Sprite GetAnimatedItemSpriteWithId (string n)
	{
		foreach (Sprite s in AnimatedItems) {
			if (s.name == n) {
				return s;
			}
		}
		return null;
	}
	
	public Sprite GetItemIconSpriteWithId (string n)
	{
		foreach (Sprite s in ItemIcons) {
			if (s.name == n) {
				return s;
			}
		}
		return null;
	}
	
	public Sprite GetSpecialSpriteWithId (string n)
	{
		foreach (Sprite s in Specials) {
			if (s.name == n) {
				return s;
			}
		}
		return null;
	}
	
	/// <summary>
	/// Same scan as the other getters. Callers must handle null when the name is absent from
	/// Stances.
	/// </summary>
	public Sprite GetStance (string n)
	{
		foreach (Sprite s in Stances) {
			if (s.name == n) {
				return s;
			}
		}
		return null;
	}
	
	public Sprite GetPortrait (string n)
	{
		foreach (Sprite s in Portraits) {
			if (s.name == n) {
				return s;
			}
		}
		return null;
	}
	
	public Sprite GetAlteration (string n)
	{
		foreach (Sprite s in Alterations) {
			if (s.name == n) {
				return s;
			}
		}
		return null;
	}


	
	public Sprite GetEvent (string n)
	{
		foreach (Sprite s in Events) {
			if (s.name == n) {
				return s;
			}
		}
		return null;
	}
	
	public Sprite GetSkillIcon (string n)
	{
		foreach (Sprite s in SkillIcons) {
			if (s.name == n) {
				return s;
			}
		}
		return null;
	}
	
	public Sprite GetMiniSkillIcon (string n)
	{
		foreach (Sprite s in MiniSkillIcons) {
			if (s.name == n) {
				return s;
			}
		}
		return null;
	}
	
	public Sprite GetMonsterIcon (string n)
	{
		foreach (Sprite s in MonsterIcons) {
			if (s.name == n) {
				return s;
			}
		}
		return null;
	}
	
	public Sprite GetTotemIcon (string n)
	{
		foreach (Sprite s in TotemIcons) {
			if (s.name == n) {
				return s;
			}
		}
		return null;
	}
	
	/// <summary>
	/// An empty AdventurersStills array makes every call return null.
	/// </summary>
	public Sprite GetAdventurerStill (string n)
	{
		foreach (Sprite s in AdventurersStills) {
			if (s.name == n) {
				return s;
			}
		}
		return null;
	}
}
