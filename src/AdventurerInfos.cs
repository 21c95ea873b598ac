using System;
using UnityEngine;

/// <summary>
/// Class to handle adventurer's data
/// </summary>
[Serializable]
public class AdventurerInfos
{

	public string Id;
	
	/// <summary>
	/// Token here is separate from Adventurer.Token, which indexes the party lists.
	/// </summary>
	public bool IsProfileB;
	public int Token;
	public Sprite PreparationPic;
	public Transform Pic;
	/// <summary>
	/// Adventurer clones this sheet on start.
	/// </summary>
	public ProtagonistSheet Sheet;
}
