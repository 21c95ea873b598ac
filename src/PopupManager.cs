/*
 * Hover tooltip. Each DisplayInfos call with the same id adds one frame's Time.deltaTime, and once
 * that sum passes half a second the child Popup is shown and filled by setInfos. Content comes
 * from the Infos array, or is built from item data when no entry matches. Update runs the
 * five-second display countdown, which hides the popup only on mobile, and keeps this object under
 * the pointer.
 */
using UnityEngine;

public class PopupManager : MonoBehaviour {

  public PopupInfos[] Infos;
  
  private GameObject _popup;
  
  private float _currentWaitingTime;
  private float _currentDisplayTime;
  private string _currentId = string.Empty; 
  private float _currentValue;
	// Use this for initialization
	void Start () {
    _popup = transform.FindChild("Popup").gameObject;
    _popup.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
    if(_currentDisplayTime > 0F){
      _currentDisplayTime -= Time.deltaTime;
      
      if(_currentDisplayTime <= 0F && Utils.IsOnMobile()){
        HideInfos();   
      }
    }
    
    transform.position = new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y, 0);
	}
  
  /// <summary>
  /// A new id only resets the timers and hides the popup; waiting starts on the next call with that
  /// id.
  /// </summary>
  public void DisplayInfos(string id, float extraValue = 0){
    if(_currentId == id){
      if(_currentWaitingTime < 0.5F){
        _currentWaitingTime += Time.deltaTime;
        
        // True once per wait, on the call that crosses 0.5. A finished countdown can leave display
        // time a little below zero, which keeps this false for that id until another id resets it.
        if(_currentWaitingTime > 0.5F && _currentDisplayTime >= 0F){
          _popup.SetActive(true);
          _currentValue = extraValue;
          setInfos();
        }
      }
    }else{
      _currentWaitingTime = 0F;
      _currentDisplayTime = 0F;
      _currentId = id;
      _popup.SetActive(false);
    }
  }
  
  public void HideInfos(){
     _popup.SetActive(false); 
     // _currentId is kept, so the same id just waits another half second.
     _currentWaitingTime = 0F;
  }
  
  private PopupInfos getInfos(string id){
    if(Item_Data.GetItem(id) == null) return null;
    
    Item_Infos info = Item_Data.GetItem(id);
    string type = string.Empty;
    string modi = string.Empty;
    
    // Type 0 is a weapon whose modifier sign picks the stat: -3 gives INT and "+3", as Mathf.Abs
    // drops the sign. Other types need a positive modifier to become a shield; otherwise type and
    // stat stay empty.
    if(info.Type == 0){
      type = "weapon";
      if(info.Modifier>=0) modi = "STR";
      else modi = "INT";
    }else if(info.Modifier > 0){
      type = "shield";
      modi = "RES";
    }
    
    return new PopupInfos(id, false, info.Name, new string[]{type, "+" +  Mathf.Abs(info.Modifier).ToString()}, new string[]{string.Empty, modi});
  }
  
  private void setInfos(){
    _currentDisplayTime = 5F;
    
    PopupInfos currentInfos = null;
    // No break, so among duplicate ids the last one wins.
    foreach(PopupInfos info in Infos){
      if(info.Id == _currentId){
        currentInfos = info;
      }
    }
    
    if(currentInfos == null) currentInfos = getInfos(_currentId);
    
    if(currentInfos == null) return;
    
    _popup.transform.FindChild("PopupTitle").GetComponent<LocText>().UpdateText(currentInfos.Title);
    
    if(currentInfos.IsDescriptive){
      if(currentInfos.Description.Length == 1)
        _popup.transform.FindChild("PopupDesc").GetComponent<LocText>().UpdateText(currentInfos.Description[0]);
      else if(currentInfos.Description.Length == 2){
        _popup.transform.FindChild("PopupDesc").GetComponent<TextMesh>().text = FindObjectOfType<LocDatabase>().GetLocalizedEntry(currentInfos.Description[0]) + getTrueExtraValue(_currentId, _currentValue).ToString() + FindObjectOfType<LocDatabase>().GetLocalizedEntry(currentInfos.Description[1]);
        _popup.transform.FindChild("PopupDesc").GetComponent<LocText>().ForceWrapper();
      }
      for(int i = 1; i < 4; i++){
        _popup.transform.FindChild("Skill" + i).GetComponent<SpriteRenderer>().enabled = false;
        _popup.transform.FindChild("Skill" + i + "Text").GetComponent<TextMesh>().renderer.enabled = false;
      }
    }else{
      _popup.transform.FindChild("PopupDesc").GetComponent<LocText>().UpdateText(currentInfos.Description[0]);
      // Description[0] is the body. Entries 1 to 3 fill the skill slots, and each slot is shown
      // only if that entry exists, with its icon from Skills at the same index.
      for(int i = 1; i < 4; i++){
        if(currentInfos.Description.Length > i){
          _popup.transform.FindChild("Skill" + i).GetComponent<SpriteRenderer>().enabled = true;
          _popup.transform.FindChild("Skill" + i + "Text").GetComponent<TextMesh>().renderer.enabled = true;
          _popup.transform.FindChild("Skill" + i).GetComponent<SpriteRenderer>().sprite = FindObjectOfType<SpriteCollection>().GetMiniSkillIcon(currentInfos.Skills[i]);
          _popup.transform.FindChild("Skill" + i + "Text").GetComponent<TextMesh>().text = currentInfos.Description[i];
        }else{
          _popup.transform.FindChild("Skill" + i).GetComponent<SpriteRenderer>().enabled = false;
          _popup.transform.FindChild("Skill" + i + "Text").GetComponent<TextMesh>().renderer.enabled = false;
        }
      }
    }
  }
  
  private int getTrueExtraValue(string id, float value){
    if(id == "HEAL"){
      return Variables.GetHeal(Mathf.RoundToInt(value));
    }else if(id == "BATTLECRY"){
      // BATTLECRY scales by five, so 3 shows 15; other ids only round.
      return Mathf.RoundToInt(value * 5F);
    }else{
      return Mathf.RoundToInt(value);
    }
  }
}
