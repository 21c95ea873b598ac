/*
 * Grants rewards when the victory scene starts: SetGains places the end picture, adds saved
 * Crystals and Fame, then marks the quest done before the base class runs.
 */
using UnityEngine;

public class VictoryScreen : GameOverController {



	// Use this for initialization
	void Start () {
		SetGains ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	protected override void SetGains(){
		InitEndPicture ();
		if (PlayerInfos.GAME_IS_DUNGEON) {
			PlayerPrefs.SetInt("Crystals",PlayerPrefs.GetInt("Crystals")+1);
			GameObject.Find("CrystalGain").GetComponent<TextMesh>().text = "+"+("1");
			// Fame is given only while the quest flag is not yet 1. The flag is set afterwards, so
			// a replayed dungeon still gives a crystal but no fame.
			if(PlayerPrefs.GetInt(PlayerInfos.GAME_QUEST_ID)!=1){
				PlayerPrefs.SetInt("Fame",PlayerPrefs.GetInt("Fame")+5);
				GameObject.Find("FameGain").GetComponent<TextMesh>().text = "+"+("5");
			}
		} else {
			if(PlayerPrefs.GetInt(PlayerInfos.GAME_QUEST_ID)!=1){
				PlayerPrefs.SetInt("Fame",PlayerPrefs.GetInt("Fame")+1);
				GameObject.Find("FameGain").GetComponent<TextMesh>().text = "+"+("1");
			}
		}
		PlayerPrefs.SetInt(PlayerInfos.GAME_QUEST_ID,1);
		base.SetGains ();
	}

	protected virtual void InitEndPicture(){
		Transform t = (Transform)Instantiate (PlayerInfos.GAME_END_PICTURE);
		t.localPosition = new Vector3 (0,0,0);
	}
}
