/*
 * Static helpers: two shuffles that return shuffled copies and leave their input untouched, plus a
 * mobile platform check.
 */
using UnityEngine;

public class Utils : MonoBehaviour
{
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	public static int[] RandomizeIntArray (int[] sourceArray)
	{
		int[] array = new int[sourceArray.Length];
		System.Array.Copy (sourceArray, array, sourceArray.Length);
		
		// Fisher–Yates shuffle: each index swaps with a random index from itself to the end.
		// Integer Random.Range excludes its upper bound, so in a 4-element array index 0 draws
		// from 0 to 3.
		for (int index = 0; index < array.Length; ++index) {
			int temp = array [index];
			int randomIndex = Random.Range (index, array.Length);
			array [index] = array [randomIndex];
			array [randomIndex] = temp;
		}
		
		return array;
	}
	
	public static string[] RandomizeStringArray (string[] sourceArray)
	{
		string[] array = new string[sourceArray.Length];
		System.Array.Copy (sourceArray, array, sourceArray.Length);
		
		for (int index = 0; index < array.Length; ++index) {
			string temp = array [index];
			int randomIndex = Random.Range (index, array.Length);
			array [index] = array [randomIndex];
			array [randomIndex] = temp;
		}
		
		return array;
	}
	
	/// <summary>
	/// True only for the iPhone, Windows Phone 8 and Android players.
	/// </summary>
	public static bool IsOnMobile(){
		if (Application.platform == RuntimePlatform.IPhonePlayer
		|| Application.platform == RuntimePlatform.WP8Player
		|| Application.platform == RuntimePlatform.Android) 
		{
			return true;
		}
		return false;
	}
	
}
