using UnityEngine;

/// <summary>
/// Tutorial popup. PlayerInfos.TUTORIALS holds the index of the next step to show.
/// </summary>
public class GraphHint : MonoBehaviour {

  // graph array
  private GameObject _graph;

  // visible?
  private bool _visible;
  
	// Use this for initialization
	void Start () {

    _graph = transform.Find("Hint").gameObject;
    _graph.SetActive(false);
    _visible = false;

    // init tutorials
    PlayerInfos.TUTORIALS = PlayerPrefs.GetInt("Tutorials");
  }

  public void CheckHint(int id)
  {
    if (_visible) return;
    // A hint opens only for the current step and never while another is open.
    if (id != PlayerInfos.TUTORIALS) return;

    activateFrame();
    // The localisation key is "tutorial" followed by the step index, for example "tutorial3".
    GameObject.Find("HintText").GetComponent<LocText>().UpdateText("tutorial" + PlayerInfos.TUTORIALS);
  }

  /// <summary>
  /// Quand une action de tuto est complétée, on incrémente le compteur de tuto.
  /// </summary>
  public void CheckHintCompletion(int targetTutorial)
  {
    // Progress only counts while the hint is visible, so completing a step with no hint open does
    // not advance it.
    if (!_visible) return;

    if (PlayerInfos.TUTORIALS == targetTutorial) 
    { 
      // The counter is not saved to PlayerPrefs here.
      PlayerInfos.TUTORIALS++;
      _visible = false;
      _graph.SetActive(false);
    }
  }

  #region intern functions

  private void activateFrame()
  {
    _visible = true;
    _graph.SetActive(true);

    _graph.GetComponent<Animator>().Play("GraphHintAnim");
  }

  #endregion
}
