using UnityEngine;

public class FXcollections : MonoBehaviour {
	
	public GameObject[] FXs;
	
	/// <summary>
	/// Matches on the prefab name. The first match wins, and null is returned when nothing matches.
	/// </summary>
	public GameObject GetFXFromCollection(string id){
		foreach(var fx in FXs){
			if (fx.name == id){
				return fx;
			}
		}
		return null;
	}
	
	public static GameObject GetFX(string id){
		// Needs an FXcollections in the scene. Without one, FindObjectOfType returns null and this
		// call throws.
		return FindObjectOfType<FXcollections>().GetFXFromCollection(id);
	}
	
	// Use this for initialization
	void Start () {
		//On les créé au chargement du jeu pour que ca soit fluide
		foreach(var fx in FXs){
			var instance = (GameObject)Object.Instantiate(fx);
			var sprites = instance.GetComponentsInChildren<SpriteRenderer>();
			foreach(var spr in sprites){
				// A sorting order of -10000 draws these warm-up copies behind everything else in
				// the layer.
				spr.sortingOrder = -10000;
				spr.sortingLayerName = "default";
			}
			var particles = instance.GetComponentsInChildren<ParticleSystem>();
			foreach(var part in particles){
				part.renderer.sortingLayerName = "default";
				part.renderer.sortingOrder = -10000;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
