/*
 * Specializes Protagonist for enemies. Initialize may give the monster a random module, a stat
 * code whose ModuleStrength bonus the overridden stat getters add, and it builds one HUD icon per
 * ace point, with the module first. GetAttack chooses magical or physical power, and canAttack
 * lets certain specials act. The die method awards experience, clears the icons and, unless told
 * not to, reports the loss to the GameController.
 */
using UnityEngine;
using System.Collections.Generic;

public class Monster : Protagonist {

	private string _module = string.Empty;
	private List<string> _acePoints;
	private List<GameObject> _registeredAcePointsIcons;
	private float _apparition = 0.5f;
	public int PowerCount = 0;

	// Use this for initialization
	public override void Initialize () {
		_acePoints = new List<string>();
		// A module is chosen only when the info lists any, with probability
		// Variables.PROBA_MODULE, and it becomes the first ace point.
		if(_info.Modules.Length > 0 && Random.value < Variables.PROBA_MODULE){
			string[] modules = Utils.RandomizeStringArray(_info.Modules);
			_module = modules[0];
			_acePoints.Add(_module);
		}else{
			_module = string.Empty;
		}
		base.Initialize();
		// Ace points listed in the info follow the module and are added after base initialization.
		if(_info.AcePoints.Length > 0){
			foreach(string acePoint in _info.AcePoints){
				_acePoints.Add(acePoint);
			}
		}
		float seed = 0f;
		_registeredAcePointsIcons = new List<GameObject>();
		foreach(string acePoint in _acePoints){
			GameObject newMini = (GameObject)GameObject.Instantiate(Resources.Load("AcePointGroup"));
			newMini.transform.parent = transform.FindChild("HUD_Status").transform;
			// Icons sit 0.28 apart starting at x 1.1, so the third one lands at 1.66.
			newMini.transform.localPosition = new Vector3(seed+1.1f, -0.5f, 1f);
			newMini.transform.FindChild("AcepointPic").GetComponent<SpriteRenderer>().sprite = FindObjectOfType<SpriteCollection>().GetMiniSkillIcon(acePoint);
			seed += 0.28f;
			_registeredAcePointsIcons.Add(newMini);
		}
		transform.FindChild("NameScroll").gameObject.SetActive(true);
		// The Id is shown when no display name is set.
		if(_info.Name != string.Empty){
			transform.FindChild("NameScroll").transform.FindChild("MonsterName").GetComponent<LocText>().UpdateText(_info.Name);
		}else{
			transform.FindChild("NameScroll").transform.FindChild("MonsterName").GetComponent<LocText>().UpdateText(_info.Id);
		}
		PowerCount = 0;
		transform.FindChild("FX_Buff").GetComponent<ParticleSystem>().enableEmission = false;
	}

	public override void Deactivate () {
		transform.FindChild("NameScroll").gameObject.SetActive(false);
		base.Deactivate();
	}

	protected override void attack(){
		base.attack();
		FindObjectOfType<GameController>().MonsterAttack(this);
	}

	protected override bool advance(){
		if(!base.advance()){
			return false;
		}
		Transform img = transform.FindChild("Picture").transform;
		// The picture shifts only when the base step succeeded; goback undoes the same 0.8.
		img.localPosition = new Vector3(img.localPosition.x-0.8f, img.localPosition.y, img.localPosition.z);
		return true;
	}

	protected override bool goback(){
		if(!base.goback()){
			return false;
		}
		Transform img = transform.FindChild("Picture").transform;
		img.localPosition = new Vector3(img.localPosition.x+0.8f, img.localPosition.y, img.localPosition.z);
		return true;
	}

	public void Mirror(){
		transform.FindChild("Picture").transform.localScale = new Vector3(-1f, 1f, 1f);
	}

	// Update is called once per frame
	protected override void UpdateLoop () {
		// The base loop runs first, even for a dead or uninitialized monster.
		base.UpdateLoop();
		if(_info == null){
			return;
		}
		if(!alive){
			return;
		}
		if(_apparition > 0f){
			_apparition -= Time.deltaTime;
		}
		updateFxBuff();
	}

	public override void die (bool notDown = false) {
		bool b = notDown;
		// A SHADE monster with positive module strength spawns a clone through the GameController.
		if(_info.Special == "SHADE" && _info.ModuleStrength > 0){
			FindObjectOfType<GameController>().CastShade(_info.GetClone(true), -1);
		}
		if(_info.Special != "NOXP"){
			// The unit tagged as this monster's target gains 1 XP unless the special is NOXP.
			GameObject.FindGameObjectWithTag(getTargetTag()).GetComponent<Adventurer>().GetXP(1);
		}
		foreach(GameObject t in _registeredAcePointsIcons){
			Destroy(t);
		}
		// When notDown is true, the GameController's monster-down count is skipped.
		if(!b){
			GameObject.Find("GameController").GetComponent<GameController>().OneMonsterDown();
		}
		transform.FindChild("FX_Buff").GetComponent<ParticleSystem>().enableEmission = false;
		base.die();
	}

	public override Attack GetAttack(){
		//If ATK < INT, magical attack
		if(_info.STRENGTH < _info.INTEL && DispelTime <= 0f){
			if(_info.Special == "ASTRAL"){
				return new Attack(_info.INTEL, Attack.ATTACK_ASTRAL);
			}
			if(WeakTime > 0f){
				return new Attack(-Mathf.RoundToInt(_info.INTEL/2), Attack.ATTACK_TYPE_NORMAL);
			}
			return new Attack(-_info.INTEL, Attack.ATTACK_TYPE_NORMAL);
		}
		Attack atk = base.GetAttack();
		// Physical power is scaled while any monster buffs, so 10 would become 15 with a
		// coefficient of 1.5. The STR module bonus is added after that rounding.
		if(FindObjectOfType<GameController>().IsAnyMonsterBuffing()){
			atk.Power = Mathf.RoundToInt(atk.Power * Variables.MONSTER_BUFF_COEFF);
		}
		if(_module == "STR"){
			atk.Power = atk.Power + _info.ModuleStrength;
		}
		return atk;
	}

	protected override bool canAttack(){
		// These specials can always act. HEALALL can act only while it is under its use cap and
		// IsEnemyMustBeHealed returns something other than -1.
		if(_info.Special == "RANGED" || _info.Special == "SPLASH" || _info.Special == "RENFORT" || _info.Special == "ZOMBIE" || _info.Special == "BREATH"){
			return true;
		}
		if(_info.Special == "HEALALL"){
			if(PowerCount < Variables.SPECIAL_MONSTER_MAX_USE && FindObjectOfType<GameController>().IsEnemyMustBeHealed() != -1){
				return true;
			}
		}
		return base.canAttack();
	}

	public void CancelAttack(){

	}

	protected override int GetDexterity(){
		if(_module == "DEX"){
			return base.GetDexterity() + _info.ModuleStrength;
		}
		return base.GetDexterity();
	}

	protected override int GetHealth(){
		if(_module == "HEA"){
			return base.GetHealth() + _info.ModuleStrength;
		}
		return base.GetHealth();
	}

	protected override int GetArmor(){
		if(_module == "RES"){
			return base.GetArmor() + _info.ModuleStrength;
		}
		return base.GetArmor();
	}

	protected override int GetDodge(){
		// The dodge module adds nothing while HasNoDodge is true.
		if(_module == "DOD" && !HasNoDodge()){
			return base.GetDodge() + _info.ModuleStrength;
		}
		return base.GetDodge();
	}

	protected override int GetMagicalProtection(){
		if(_module == "WIS"){
			return base.GetMagicalProtection() + _info.ModuleStrength;
		}
		return base.GetMagicalProtection();
	}
}
