using System;
using UnityEngine;

/// <summary>
/// Serializable record edited inside DungeonInfos arrays. Sheet is the template cloned on each
/// spawn.
/// </summary>
[System.Serializable]
public class MonsterInfos
{
	public string Name;
	public Transform Picture;
	public ProtagonistSheet Sheet;

	// Use this for initialization
	void Start ()
	{
	
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}
