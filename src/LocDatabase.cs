/*
 * Stores English and French text as arrays of LocEntry records grouped by category, and resolves
 * an id to one of the two. GetLocalizedEntry walks the arrays in a fixed order, so the first array
 * that holds an id wins and later duplicates are never reached. The language is read from the
 * device's system language on every call. WriteDatabaseToLog dumps every entry in that same order.
 */
using UnityEngine;

[System.Serializable]
public class LocEntry
{

	/// <summary>
	/// The key is matched with exact, case-sensitive string equality.
	/// </summary>
	public string ID;
    public string EN;
    public string FR;
}

public class LocDatabase : MonoBehaviour {

	/// <summary>
	/// Each array is a serialized field that both methods iterate, and a foreach over a null array
	/// throws.
	/// </summary>
	public LocEntry[] LocEntries;
	public LocEntry[] HeroesLoc;
	public LocEntry[] HeroesDescLoc;
	public LocEntry[] MonstersLoc;

	public LocEntry[] ObjectivesLoc;
	public LocEntry[] TotemsLoc;
	public LocEntry[] TipsLoc;
	
	public LocEntry[] PopupDescLoc;
	
	public LocEntry[] HintLoc;

	public LocEntry[] DungeonLoc;
	
	public LocEntry[] AchievementsLoc;

	public LocEntry[] WeaponsLoc;

    // Get the english or french version of the requested text
	public string GetLocalizedEntry(string id){
		foreach(LocEntry entry in this.PopupDescLoc){
			if(entry.ID == id){
				// Every system language other than French gets the EN text.
				if(Application.systemLanguage == SystemLanguage.French){
					return entry.FR;
				}else{
					return entry.EN;
				}
			}
		}
		foreach(LocEntry entry in this.LocEntries){
			if(entry.ID == id){
				if(Application.systemLanguage == SystemLanguage.French){
					return entry.FR;
				}else{
					return entry.EN;
				}
			}
		}
		foreach(LocEntry entry in this.MonstersLoc){
			if(entry.ID == id){
				if(Application.systemLanguage == SystemLanguage.French){
					return entry.FR;
				}else{
					return entry.EN;
				}
			}
		}
		foreach(LocEntry entry in this.HeroesLoc){
			if(entry.ID == id){
				if(Application.systemLanguage == SystemLanguage.French){
					return entry.FR;
				}else{
					return entry.EN;
				}
			}
		}
		foreach(LocEntry entry in this.HeroesDescLoc){
			if(entry.ID == id){
				if(Application.systemLanguage == SystemLanguage.French){
					return entry.FR;
				}else{
					return entry.EN;
				}
			}
		}
		foreach(LocEntry entry in this.ObjectivesLoc){
			if(entry.ID == id){
				if(Application.systemLanguage == SystemLanguage.French){
					return entry.FR;
				}else{
					return entry.EN;
				}
			}
		}
		foreach(LocEntry entry in this.TotemsLoc){
			if(entry.ID == id){
				if(Application.systemLanguage == SystemLanguage.French){
					return entry.FR;
				}else{
					return entry.EN;
				}
			}
		}
		foreach(LocEntry entry in this.TipsLoc){
			if(entry.ID == id){
				if(Application.systemLanguage == SystemLanguage.French){
					return entry.FR;
				}else{
					return entry.EN;
				}
			}
		}	
		foreach(LocEntry entry in this.HintLoc){
			if(entry.ID == id){
				if(Application.systemLanguage == SystemLanguage.French){
					return entry.FR;
				}else{
					return entry.EN;
				}
			}
		}
		foreach(LocEntry entry in this.DungeonLoc){
			if(entry.ID == id){
				if(Application.systemLanguage == SystemLanguage.French){
					return entry.FR;
				}else{
					return entry.EN;
				}
			}
		}
		foreach(LocEntry entry in this.AchievementsLoc){
			if(entry.ID == id){
				if(Application.systemLanguage == SystemLanguage.French){
					return entry.FR;
				}else{
					return entry.EN;
				}
			}
		}
		foreach(LocEntry entry in this.WeaponsLoc){
			if(entry.ID == id){
				if(Application.systemLanguage == SystemLanguage.French){
					return entry.FR;
				}else{
					return entry.EN;
				}
			}
		}
		// An unknown id is returned unchanged, so callers show the raw key instead of failing. A
		// miss cannot be told apart from an entry whose text equals its id.
		return id;
	}

    //exports the localized database to the log
	private void WriteDatabaseToLog(){
		// Each entry becomes one line of ID, EN and FR joined by tabs, in lookup order, and all of
		// them go out as a single Debug.Log message.
		string toWrite = string.Empty;
		foreach(LocEntry entry in this.PopupDescLoc){
			toWrite += entry.ID + "\t" + entry.EN + "\t" + entry.FR + "\n";
		}
		foreach(LocEntry entry in this.LocEntries){
			toWrite += entry.ID + "\t" + entry.EN + "\t" + entry.FR + "\n";
		}
		foreach(LocEntry entry in this.MonstersLoc){
			toWrite += entry.ID + "\t" + entry.EN + "\t" + entry.FR + "\n";
		}
		foreach(LocEntry entry in this.HeroesLoc){
			toWrite += entry.ID + "\t" + entry.EN + "\t" + entry.FR + "\n";
		}
		foreach(LocEntry entry in this.HeroesDescLoc){
			toWrite += entry.ID + "\t" + entry.EN + "\t" + entry.FR + "\n";
		}
		foreach(LocEntry entry in this.ObjectivesLoc){
			toWrite += entry.ID + "\t" + entry.EN + "\t" + entry.FR + "\n";
		}
		foreach(LocEntry entry in this.TotemsLoc){
			toWrite += entry.ID + "\t" + entry.EN + "\t" + entry.FR + "\n";
		}
		foreach(LocEntry entry in this.TipsLoc){
			toWrite += entry.ID + "\t" + entry.EN + "\t" + entry.FR + "\n";
		}
		foreach(LocEntry entry in this.HintLoc){
			toWrite += entry.ID + "\t" + entry.EN + "\t" + entry.FR + "\n";
		}
		foreach(LocEntry entry in this.DungeonLoc){
			toWrite += entry.ID + "\t" + entry.EN + "\t" + entry.FR + "\n";
		}
		foreach(LocEntry entry in this.AchievementsLoc){
			toWrite += entry.ID + "\t" + entry.EN + "\t" + entry.FR + "\n";
		}
		foreach(LocEntry entry in this.WeaponsLoc){
			toWrite += entry.ID + "\t" + entry.EN + "\t" + entry.FR + "\n";
		}
		Debug.Log(toWrite);
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
