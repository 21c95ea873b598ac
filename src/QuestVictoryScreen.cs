using UnityEngine;

public class QuestVictoryScreen : VictoryScreen {

	void Update () {

	}

	protected override void InitEndPicture(){
		Vector3 position = GameObject.Find ("EndPicture").transform.localPosition;
		Destroy(GameObject.Find ("EndPicture"));
		// The old EndPicture object is destroyed and replaced by a fresh instance of the picture,
		// placed where the scene's placeholder stood.
		Transform t = (Transform)Instantiate (PlayerInfos.GAME_END_PICTURE);
		t.localPosition = position;
	}

	/// <summary>
	/// The reward hero is shown only once; the "Profile"+id flag is set to 1 here, so later wins
	/// with the same reward hide the hero panel instead.
	/// </summary>
	protected override void SetGains(){
		//check if player already has the reward hero
		if(PlayerPrefs.GetInt("Profile"+PlayerInfos.GAME_REWARD)==0){
			//get the profile of the reward
			AdventurerInfos rewardedHero = FindObjectOfType<AdventurerCollection>().GetProfileWithId(PlayerInfos.GAME_REWARD, true);

			//set the picture
			GameObject.Find("HeroPic").GetComponent<SpriteRenderer>().sprite = rewardedHero.PreparationPic;
			
			//set name
			GameObject.Find("HeroName").GetComponent<LocText>().UpdateText(rewardedHero.Sheet.Name);
			
			//set description
			GameObject.Find("HeroDesc").GetComponent<LocText>().UpdateText(rewardedHero.Id+"Desc");

			//Save the profile
			PlayerPrefs.SetInt("Profile"+PlayerInfos.GAME_REWARD,1);
		}else{
			//if he already has, just hide the objects
			GameObject.Find("HeroPic").GetComponent<SpriteRenderer>().enabled = false;
			// The hide branch reaches the renderer through TextMesh, while the show branch writes
			// through LocText; both components are expected on these objects.
			GameObject.Find("HeroName").GetComponent<TextMesh>().renderer.enabled = false;
			GameObject.Find("HeroDesc").GetComponent<TextMesh>().renderer.enabled = false;
			GameObject.Find("title").GetComponent<TextMesh>().renderer.enabled = false;
		}
		// Runs after the hero is handled, so crystals, fame and the end picture are still applied
		// in both branches.
		base.SetGains ();
	}
}
