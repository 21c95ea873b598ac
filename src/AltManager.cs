/*
 * Tracks the status alterations on one unit and shows them in three HUD slots. A fixed catalog
 * pairs each alteration id with a gauge color and a darker background color. AddAlteration appends
 * the catalog entry to the unit's ordered list, and adding or removing an entry redraws the slots
 * so the first three list entries appear in order. UpdateAlteration scales an entry's gauge and
 * removes the entry once its factor reaches zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class AltManager {

	private MonoBehaviour unitRef;
	private List<Alteration_Infos> alterations;
	private GameObject[] graph_alterations;

	private Alteration_Infos[] _alterations = new Alteration_Infos[]{ 
		new Alteration_Infos("poison", new Color32(67, 131, 1, 255), new Color32(42, 95, 0, 255)),
		new Alteration_Infos("charm", new Color32(241, 144, 177, 255), new Color32(106, 28, 56, 255)),
		new Alteration_Infos("freeze", new Color32(13, 167, 219, 255), new Color32(4, 81, 113, 255)),
		new Alteration_Infos("stone", new Color32(177, 102, 42, 255), new Color32(125, 68, 18, 255)),
		new Alteration_Infos("slow", new Color32(248, 0, 0, 255), new Color32(121, 0, 0, 255)),
		new Alteration_Infos("ultra", new Color32(255, 150, 0, 255), new Color32(255, 150, 0, 255)),
		new Alteration_Infos("tangle", new Color32(248, 0, 0, 255), new Color32(121, 0, 0, 255)),
		new Alteration_Infos("dumb", new Color32(248, 0, 0, 255), new Color32(121, 0, 0, 255)),
		new Alteration_Infos("dispel", new Color32(255, 255, 255, 255), new Color32(170, 170, 170, 255)),
		new Alteration_Infos("strength", new Color32(255, 186, 0, 255), new Color32(177, 121, 10, 255)),
		new Alteration_Infos("magic", new Color32(255, 186, 0, 255), new Color32(177, 121, 10, 255)),
		new Alteration_Infos("precision", new Color32(255, 186, 0, 255), new Color32(177, 121, 10, 255)),
		new Alteration_Infos("weak", new Color32(255, 186, 0, 255), new Color32(177, 121, 10, 255)) 
	};


	/// <summary>
	/// Requires the unit to have HUD_Status/Alterations children named Alteration0 to Alteration2;
	/// all slots start hidden.
	/// </summary>
	public AltManager (MonoBehaviour r) {
		unitRef = r;
		alterations = new List<Alteration_Infos>();
		graph_alterations = new GameObject[3];
		for(int i =0; i < 3; i++){
			graph_alterations[i] = unitRef.transform.FindChild("HUD_Status").transform.FindChild("Alterations").transform.FindChild("Alteration"+i).transform.gameObject;
			graph_alterations[i].SetActive(false);
		}
	}


	/// <summary>
	/// Searches the catalog in order; an unknown id gives null.
	/// </summary>
	public Alteration_Infos GetAlterationInfos(string id){
		foreach(Alteration_Infos a in _alterations){
			if(a.Id == id){
				return a;
			}
		}
		return null;
	}


	/// <summary>
	/// An id already present is ignored, so an alteration never appears twice.
	/// </summary>
	public void AddAlteration(string id){
		foreach(Alteration_Infos a in alterations){
			if(a.Id == id){
				return;
			}
		}
		alterations.Add(GetAlterationInfos(id));
		UpdateAlterationGraph();
	}

	/// <summary>
	/// Slots past the list's count are hidden, and alterations after the third get no slot. AlteBg
	/// takes the dark color and AlteJauge the gauge color.
	/// </summary>
	private void UpdateAlterationGraph(){
		for(int i =0; i < 3; i++){
			if(i >= alterations.Count){
				graph_alterations[i].SetActive(false);
			}else{
				graph_alterations[i].SetActive(true);
				graph_alterations[i].GetComponent<SpriteRenderer>().sprite = GameObject.FindObjectOfType<SpriteCollection>().GetAlteration(alterations[i].Id);
				graph_alterations[i].transform.FindChild("AlteBg").GetComponent<SpriteRenderer>().color = alterations[i].DarkColor;
				graph_alterations[i].transform.FindChild("AlteJauge").GetComponent<SpriteRenderer>().color = alterations[i].JaugeColor;

			}
		}
	}

	/// <summary>
	/// Factor is the gauge's horizontal scale, so 0.5 shows it half full. Only the first three
	/// entries have a gauge to scale, and a factor of 0 or below removes the entry, which shifts
	/// later entries into lower slots.
	/// </summary>
	public void UpdateAlteration(string id, float factor){
		for(int i = 0; i < alterations.Count; i++){
			if(alterations[i].Id == id){
				if(i < 3){
					graph_alterations[i].transform.FindChild("AlteJauge").transform.localScale = new Vector3(factor, 1, 1);
				}
				if(factor <= 0f){
					RemoveAlteration(id);
				}
			}
		}
	}

	public void RemoveAlteration(string id){
		for(int i = 0; i < alterations.Count; i++){
			if(alterations[i].Id == id){
				alterations.RemoveAt(i);
			}
		}
		UpdateAlterationGraph();
	}
}

public class Alteration_Infos {

	public string Id;
	public Color32 JaugeColor;
	public Color32 DarkColor;

	public Alteration_Infos(string id, Color32 jaugeColor, Color32 darkColor){
		Id = id;
		JaugeColor = jaugeColor;
		DarkColor = darkColor;
	}
}
