using UnityEngine;

public class PlayerPrefsText : MonoBehaviour {
	
	public string SaveId;
	
	// Use this for initialization
	void Start () {
        this.UpdateText();
	}

	/// <summary>
	/// The text is not refreshed automatically; call this after changing the pref. A missing key
	/// shows 0.
	/// </summary>
	public void UpdateText(){
        this.GetComponent<TextMesh>().text = PlayerPrefs.GetInt(this.SaveId).ToString();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
