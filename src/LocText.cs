using UnityEngine;

//component to wrap an UI text to the selected language
public class LocText : MonoBehaviour {
	
	/// <summary>
	/// Applied in Awake, so it overwrites whatever text the TextMesh had in the scene.
	/// </summary>
	public string defaultTextId;

    private TextSize wrapper;

	//used if you have a lot of LocText which needs to be inited after start so the bigger text gets no bugs
	public bool Inited;
    // if -1 ForceWrapper() defaults to collider width, else the value
	public float ManualWidth = -1;
	
	// Use this for initialization
	void Awake () {

        // This is created in Awake so that UpdateText calls made from other components' Start
        // already have a wrapper.
        this.wrapper = new TextSize(this.GetComponent<TextMesh>());
        this.UpdateText(defaultTextId);
		this.Inited = true;
	}

    // Updates text and calls ForceWrapper() to cap text width
	public void UpdateText(string id){
		// This needs a scene object named "_LocalizationManager" that carries a LocDatabase.
		this.GetComponent<TextMesh>().text = GameObject.Find("_LocalizationManager").GetComponent<LocDatabase>().GetLocalizedEntry(id);
		// Wrapping happens only when there is a width source. Without a collider or a manual
		// width, the text stays unwrapped.
		if(this.GetComponent<BoxCollider2D>() != null || this.ManualWidth != -1){
			this.ForceWrapper();
		}
	}
	
	public void ForceWrapper(){
		if(this.ManualWidth != -1){
        	this.wrapper.FitToWidth(this.ManualWidth);
		}else{
        	// A collider 40 wide gives a wrap width of 4.
        	this.wrapper.FitToWidth(this.GetComponent<BoxCollider2D>().size.x/10);
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
