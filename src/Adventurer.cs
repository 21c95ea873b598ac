/*
 * Drives one hero in battle. Start picks a portrait and a stat sheet by Token, either from the
 * picked party or from the dungeon's starting adventurers. The first UpdateLoop tick then equips
 * any starting gear the sheet lists. Each later tick resyncs equipment sprites, counts down timed
 * effects, drains health in the Specific 1 or MARTYR case, and toggles stance and bar effects.
 * Attack, armor, magic protection, dodge and dexterity are recomputed on every call from the
 * sheet, the equipped items and runes, this hero's stance and the stances GameController reports.
 * Experience fills up to XP_TO_LEVEL, and PickSkill spends the level and any stacked ones.
 */
using System;
using UnityEngine;

/*
	Code for managing adventurers/heroes.
 */

public class Adventurer : Protagonist
{

    #region Variables

    /// <summary>
    /// Stays false until the first UpdateLoop call runs SurInitialize, which reads the _info that
    /// Start fills in.
    /// </summary>
    bool surinit;

    /// <summary>
    /// Index into PlayerInfos.PICKED_PARTY or DungeonInfos.StartingAdventurers that selects this
    /// hero's portrait and sheet.
    /// </summary>
    public int Token;

    /// <summary>
    /// Created empty in Start. UpdateLoop reads Weapon.Name on every tick.
    /// </summary>
    public Stuff CurrentStuff;
	
	/// <summary>
	/// Kept between 0 and XP_TO_LEVEL by GetXP and reset to 0 by PickSkill.
	/// </summary>
	public int _currentXp;
	/// <summary>
	/// Counts level-ups earned while one is already pending. PickSkill uses one of them per pick to
	/// refill the bar.
	/// </summary>
	public int StackedLevels;
	/// <summary>
	/// Rolled when the XP bar fills. GetSkillWithId and PickSkill index into it.
	/// </summary>
	public string[] CurrentSkillsToPick;
	public int CurrentLevel;
	/// <summary>
	/// Kept between 0 and ULTRA_MAX. ChargeSpecial raises it, astral hits lower it, and UseUltra
	/// empties it.
	/// </summary>
	public int _currentUltra;


	
	/// <summary>
	/// Starts partly charged and is capped at SPECIAL_MAX by ChargeSpecial.
	/// </summary>
	public int _currentSpecial=5;
	/// <summary>
	/// Either "NORMAL" or the sheet's Stance string. The stat methods compare it against literal
	/// stance names.
	/// </summary>
	public string _currentStance = "NORMAL";


	/// <summary>
	/// Starts at 0, so the first drain tick fires at once and the timer is then reset to
	/// SPEC_VAMPIRE_PV_LOST_TIME.
	/// </summary>
	private float _spec_vampire_timer;

	#endregion

	#region Effects variables
	/// <summary>
	/// Remaining tangle seconds. CanBeSwitched refuses a living hero while this is positive.
	/// </summary>
	public float TangleTime;
	/// <summary>
	/// Duration at the moment the effect was applied. It is the denominator of the fraction passed
	/// to the alteration display.
	/// </summary>
	private float _tangleMaxTime;

	/// <summary>
	/// While positive, GetXP and GetLevels give no progress.
	/// </summary>
	public float numbTime;
	private float numbMaxTime;

	/// <summary>
	/// While positive, GetAttack multiplies positive (physical) attacks by STANCE_BUFF.
	/// </summary>
	private float strengthTime;
	private float strengthMaxTime;

	/// <summary>
	/// While positive, GetAttack multiplies negative (magical) attacks by STANCE_BUFF.
	/// </summary>
	private float buffMagicTime;
	private float buffMagicMaxTime;

	/// <summary>
	/// While positive, GetAttack forces the precise attack type.
	/// </summary>
	private float buffPrecisionTime;
	private float buffPrecisionMaxTime;

	#endregion

	/// <summary>
	/// Start the script.
	/// </summary>
	private void Start ()
	{
		// Chooses where the portrait and sheet come from: the party picked during preparation, or
		// the dungeon's fixed starting adventurers.
		if (GameObject.FindObjectOfType <DungeonInfos> ().IsPreparationAvailable) {
			
			// Saves the placeholder's position before destroying it, so the new portrait sits in
			// the same spot.
			var offset = transform.FindChild ("Picture").localPosition;
			Destroy (transform.FindChild ("Picture").gameObject);
			
			// The new portrait is renamed "Picture" below so every later FindChild("Picture")
			// lookup finds it.
			var pictureObject = (Transform)Instantiate (PlayerInfos.PICKED_PARTY [Token].Pic);
			
			pictureObject.parent = transform;
			pictureObject.name = "Picture";
			pictureObject.localPosition = offset;
			
			_info = PlayerInfos.PICKED_PARTY [Token].Sheet.GetClone (false);
			
				
		} else {
			
			var offset = transform.FindChild ("Picture").localPosition;
			Destroy (transform.FindChild ("Picture").gameObject);
			
			var pictureObject = (Transform)Instantiate (GameObject.FindObjectOfType <DungeonInfos> ().StartingAdventurers [Token].Pic);
			
			pictureObject.parent = transform;
			pictureObject.name = "Picture";
			pictureObject.localPosition = offset;
			
			_info = GameObject.FindObjectOfType <DungeonInfos> ().StartingAdventurers [Token].Sheet.GetClone (false);
		
		}
		// Gear starts empty. SurInitialize fills it from the sheet on the first update.
		CurrentStuff = new Stuff ();

		_currentXp = 0;

		// Unselect hides the selection sprite after the effect sprites have been hidden.
		Initialize ();
		Unselect ();
	}

	/// <summary>
	/// Initialize this adventurer.
	/// </summary>
	public override void Initialize ()
	{
		// The shield stays hidden until ChangeCurrentArmor gets a non-null armor.
		GetShieldSprite ().enabled = false;
		transform.FindChild ("Death").GetComponent<SpriteRenderer> ().enabled = false;
		transform.FindChild ("Death").transform.FindChild ("DeathText").GetComponent<Renderer> ().enabled = false;
		transform.FindChild ("LevelUpIcon").GetComponent<SpriteRenderer> ().enabled = false;

		transform.FindChild ("CharacterFX").FindChild ("FX_Stance").GetComponent<SpriteRenderer> ().enabled = false;
		transform.FindChild ("CharacterFX").FindChild ("FX_Special").GetComponent<SpriteRenderer> ().enabled = false;

		base.Initialize ();

	}
	
	
	/// <summary>
	/// The first StartingStuff id is the weapon and the second, if present, is the armor. A
	/// one-entry list hides the shield through ChangeCurrentArmor(null). A null list leaves the
	/// gear untouched.
	/// </summary>
	private void SurInitialize ()
	{
		surinit = true;
		
		//Inits stuff
		if (_info.StartingStuff != null) {
			
			ChangeCurrentWeapon (Item_Data.GetItem (_info.StartingStuff [0]));
			
			if (_info.StartingStuff.Length > 1) {
				
				ChangeCurrentArmor (Item_Data.GetItem (_info.StartingStuff [1]));
				
			} else {
				
				ChangeCurrentArmor (null);
				
			}
			
		}
		
	}
	
	
	/// <summary>
	/// Kill this adventurer.
	/// </summary>
	public override void die (bool notDown = false)
	{
		// Clears every timed alteration so nothing ticks or blocks while the hero is down. The
		// strength, magic and precision buffs keep running.
		TangleTime = 0;
		StoneTime = 0;
		_freezeTime = 0;
		PoisonTime = 0;
		CharmTime = 0;
		SlowTime = 0;
		numbTime = 0;
		
		
		//Interface
		transform.FindChild ("Death").GetComponent<SpriteRenderer> ().enabled = true;
		transform.FindChild ("Death").transform.FindChild ("DeathText").GetComponent<Renderer> ().enabled = true;
		StopAnimation ();

		// Tells the controller before base.die runs. base.die always gets false, whatever notDown
		// holds.
		GameObject.FindObjectOfType <GameController> ().OneAdventurerDown ();
		
		base.die (false);
	}

	/// <summary>
	/// Revive this hero
	/// </summary>
	public override void Revive() {

		// Animate re-enables the Animator that StopAnimation turned off in die.
		base.Revive ();
        Animate("idle");
		transform.FindChild ("Death").GetComponent<SpriteRenderer> ().enabled = false;
		transform.FindChild ("Death").transform.FindChild ("DeathText").GetComponent<Renderer> ().enabled = false;

		// Resets the tint to opaque white.
		setColor (new Color32 (255, 255, 255, 255));

		GameObject.FindObjectOfType <GameController> ().OneAdventurerUp ();
	}

	private void setAlpha(float al) {
		// Gives every sprite under Picture/SubPicture the same white tint with the given alpha.
		SpriteRenderer[] all_of_my_sprites = transform.FindChild ("Picture").FindChild ("SubPicture").GetComponentsInChildren<SpriteRenderer> ();
		Color color = new Color (1f, 1f, 1f, al);
		foreach (SpriteRenderer sr in all_of_my_sprites) {
			sr.color = color;	
		}
	}

	protected override void UpdateLoop ()
	{
		if (!surinit) {
			SurInitialize ();
		}

		//Check if the weapon has changed!
		if (CurrentStuff.Weapon.Name != GetChildSpriteWithTag ("weapon").sprite.name) {
			ChangeCurrentWeapon (CurrentStuff.Weapon);
		}
		// With no armor this check is skipped and the shield keeps its current state.
		if (CurrentStuff.Armor != null && CurrentStuff.Armor.Name != GetShieldSprite ().sprite.name) {
			ChangeCurrentArmor (CurrentStuff.Armor);
		}

		base.UpdateLoop ();

		# region Visual FXs
		// The special glow shows only while the hero is alive, has a special, and has a full bar.
		transform.FindChild ("CharacterFX").FindChild ("FX_Special").GetComponent<SpriteRenderer> ().enabled = alive && IsSpecialAvailable () && _currentSpecial == Variables.SPECIAL_MAX;
		transform.FindChild ("CharacterFX").FindChild ("FX_Stance").GetComponent<SpriteRenderer> ().enabled = alive && _currentStance != "NORMAL";
		// Shield, antispell and courage effects follow stances reported anywhere by
		// GameController, not this hero's own stance. Shield and antispell do not check alive.
		transform.FindChild ("CharacterFX").FindChild ("FX_Shield").GetComponent<SpriteRenderer> ().enabled = GameObject.FindObjectOfType <GameController> ().IsAnyStancing ("SHIELD") || GameObject.FindObjectOfType <GameController> ().IsAnyStancing ("MARTYR"); 
		transform.FindChild ("CharacterFX").FindChild ("FX_AntiSpell").GetComponent<SpriteRenderer> ().enabled = GameObject.FindObjectOfType <GameController> ().IsAnyStancing ("ANTISPELL"); 
		transform.FindChild ("CharacterFX").FindChild ("FX_Target").GetComponent<SpriteRenderer> ().enabled =  alive && _currentStance == "PROTECT"; 
		transform.FindChild ("CharacterFX").FindChild ("FX_Courage").GetComponent<SpriteRenderer> ().enabled = alive && (GameObject.FindObjectOfType <GameController> ().IsAnyStancing ("COURAGE") || GameObject.FindObjectOfType <GameController> ().IsAnyStancing ("MARTYR"));
		#endregion


		// The step-back eases back over real time. The offset starts at -0.2 and grows by
		// deltaTime, so it ends after about 0.2 seconds whatever the speed setting.
		if (_backed) {
			_backOffsetX += Time.deltaTime;
			if (_backOffsetX >= 0) {
				_backed = false;
			} else {
				var pic = transform.FindChild ("Picture").transform;
				pic.localPosition = new Vector3 (_backInitX + _backOffsetX, pic.localPosition.y, pic.localPosition.z);
			}
		}

		/*Alterations*/	
		if (TangleTime > 0) {
			// Timers drain by SPEED_COEFF-scaled time. The display gets the remaining fraction,
			// for example 3 s left of 6 gives 0.5.
			TangleTime -= Time.deltaTime * Variables.SPEED_COEFF;
			_altManager.UpdateAlteration ("tangle", TangleTime / _tangleMaxTime);
		}
		
		if (numbTime > 0) {
			numbTime -= Time.deltaTime * Variables.SPEED_COEFF;
			_altManager.UpdateAlteration ("dumb", numbTime / numbMaxTime);
		}

		if (strengthTime > 0) {
			strengthTime -= Time.deltaTime * Variables.SPEED_COEFF;
			_altManager.UpdateAlteration ("strength", strengthTime / strengthMaxTime);
		}
		if (buffMagicTime > 0) {
			buffMagicTime -= Time.deltaTime * Variables.SPEED_COEFF;
			_altManager.UpdateAlteration ("magic", buffMagicTime / buffMagicMaxTime);
		}
		if (buffPrecisionTime > 0) {
			buffPrecisionTime -= Time.deltaTime * Variables.SPEED_COEFF;
			_altManager.UpdateAlteration ("precision", buffPrecisionTime / buffPrecisionMaxTime);
		}

		if (_currentStance != "NORMAL") {
			// Counts unscaled seconds spent in any non-NORMAL stance.
			PlayerInfos.TOTAL_TIME_SPENT_IN_STANCE += Time.deltaTime;	
		}
		//Auto-Susicide
		if (alive) {
			// Health drains while alive if the sheet's Specific is 1 or the stance is MARTYR. The
			// absolute attack type keeps GetHit from charging the special bar. UNHIDE takes 4 per
			// tick instead of 1.
			if (_info.Specific == 1 || _currentStance == "MARTYR") {
				_spec_vampire_timer -= Time.deltaTime * Variables.SPEED_COEFF;
				if (_spec_vampire_timer < 0) {
					_spec_vampire_timer = Variables.SPEC_VAMPIRE_PV_LOST_TIME;
					if (_currentStance == "UNHIDE") {
						GetHit (new Attack (4, Attack.ATTACK_ABSOLUTE), true, false);
					} else {
						GetHit (new Attack (1, Attack.ATTACK_ABSOLUTE), true, false);
					}
				}
			}
		}

		# region Ultra management
		// Ultra particles emit only while the hero is alive, has an ultra, and has a full bar.
		transform.FindChild ("CharacterFX").FindChild("FXUltra").GetComponent<ParticleSystem> ().enableEmission = alive && IsUltraAvailable () && _currentUltra == Variables.ULTRA_MAX; 
		#endregion
	}

	/// <summary>
	/// Reinit the Hero
	/// </summary>
	/// <param name="factor">Factor.</param>
	public override void Reinit (float factor = 1)
	{
		// Cancels any step-back before goback shifts the picture, then forces the picture to a
		// fixed local position before the base reset.
		goUp ();
		cancelStepBack ();
		goback ();

		var pic = transform.FindChild ("Picture").transform;
		pic.localPosition = new Vector3 (0, -0.58f, 0);


		base.Reinit(factor);

		// A petrified hero keeps its animation frozen after the base reset.
		if (StoneTime > 0) {
			StopAnimation ();
		}
	}

	public void SwitchFeedback ()
	{
		// Spawns a dirt effect under CharacterFX on the FXs sorting layer, then starts the
		// step-back nudge that UpdateLoop eases out.
		var size = (GameObject)Instantiate (FXcollections.GetFX ("FXDirt"));
		size.transform.parent = transform.FindChild ("CharacterFX");
		size.GetComponentInChildren<Renderer> ().sortingLayerName = "FXs";
	
		stepBack ();
		

	}
	
	public override void GetHeal (int value)
	{
		/* Call our inherited function */
		
		base.GetHeal(value);
	}

	public void ChargeSpecial ()
	{
		// A blood-rune armor doubles the gain. For example, special 4 with boost 2 and SPECIAL_MAX
		// 5 gives 5, because both bars are clamped to their max.
		int boost = 1;
		if (CurrentStuff.Armor_Rune != null && CurrentStuff.Armor_Rune.ExtraVariable == Item_Data.RUNE_BLOOD) {
			boost = 2;	
		}
		_currentSpecial = Mathf.Min (_currentSpecial + boost, Variables.SPECIAL_MAX);
		_currentUltra = Mathf.Min (_currentUltra + boost, Variables.ULTRA_MAX);
		
	}
	
	/// <summary>
	/// Get hit/Ouch
	/// </summary>
	/// <param name="atk">Attack</param>
	/// <param name="isChargingSpecial">Whether the hit charges the special bar</param>
	/// <param name="noSound">Whether no sound is played</param>
	public override int GetHit (Attack atk, bool isChargingSpecial = true, bool noSound = false)
	{

		
		// Astral hits drain 1 from both bars, with a floor of 0. Other hits charge only when
		// charging is requested, the type is not absolute and the hero is not petrified.
		if (atk.Type == Attack.ATTACK_ASTRAL) {
			_currentSpecial = Mathf.Max (0, _currentSpecial - 1);
			_currentUltra = Mathf.Max (0, _currentUltra - 1);
		} else if (isChargingSpecial && atk.Type != Attack.ATTACK_ABSOLUTE && StoneTime <= 0) {
			ChargeSpecial ();
		}
		
		
		// Passes false because charging has already been decided above.
		return base.GetHit (atk, false, noSound);
	}
	
	/// <summary>
	/// Get tangled: Slowed down.
	/// </summary>
	/// <param name="val">Value in seconds.</param>
	public void GetTangle (float val)
	{
		// A new tangle replaces both the remaining time and the max, so the fraction restarts at
		// 1. The other Get* effects below do the same.
		TangleTime = val;
		_tangleMaxTime = val;
		_altManager.AddAlteration ("tangle");
	}
	
	/// <summary>
	/// Get dumb: Cannot level.
	/// </summary>
	/// <param name="val">Value in seconds.</param>
	public void GetDumb (float val)
	{
		numbTime = val;
		numbMaxTime = val;
		_altManager.AddAlteration ("dumb");
	}

	/// <summary>
	/// Get the strength buff, boosting physical attacks.
	/// </summary>
	/// <param name="val">Value in seconds.</param>
	public void GetBuffStrength (float val = 15)
	{
		strengthTime = val;
		strengthMaxTime = val;
		_altManager.AddAlteration ("strength");
	}

	/// <summary>
	/// Get the magic buff, boosting magical attacks.
	/// </summary>
	/// <param name="val">Value in seconds.</param>
	public void GetBuffMagic (float val = 15)
	{
		buffMagicTime = buffMagicMaxTime = val;
		_altManager.AddAlteration ("magic");
	}

	public void GetBuffPrecision (float val = 15)
	{
		buffPrecisionMaxTime = buffPrecisionTime = val;
		_altManager.AddAlteration ("precision");
	}
	
	/// <summary>
	/// Determines whether this hero has special power.
	/// </summary>
	/// <returns><c>true</c> if this instance has special power; otherwise, <c>false</c>.</returns>
	public bool IsSpecialAvailable() {
		// An empty Special string marks a hero with no special.
		return _info.Special != string.Empty;
	}

	/// <summary>
	/// Gets whether the current adventurer have a stance available
	/// </summary>
	public bool IsStanceAvailable() {
		return _info.Stance != string.Empty;
	}

	/// <summary>
	/// Determines whether this hero has ultra power.
	/// </summary>
	/// <returns><c>true</c> if this instance has ultra power; otherwise, <c>false</c>.</returns>
	public bool IsUltraAvailable() {
		return _info.Ultra != string.Empty;
	}

	/// <summary>
	/// Use its special power, depleting the "special bar".
	/// </summary>
	public void UseSpecial() {
		// Empties the bar without checking that it was full.
		_currentSpecial = 0;
        Animate ("special");
	}

	/// <summary>
	/// Use its ultra power, depleting the "ultra bar".
	/// </summary>
	public void UseUltra() {
		_currentUltra = 0;
		// Plays "special" as well, which Animate maps to the "power" state.
		Animate ("special");
	}

	/// <summary>
	/// Gets the next stance and if it is on or off
	/// </summary>
	/// <returns>The stance name, suffixed with "_ON" while a stance is active</returns>
	public string GetOtherStance() {
		// Returns the sheet stance name while NORMAL and appends "_ON" otherwise. For example, a
		// GUARD hero gives "GUARD" when off and "GUARD_ON" when active.
		if (_currentStance == "NORMAL") {
			return _info.Stance;
		}
	
		return _info.Stance + "_ON";
	}
	
	/// <summary>
	/// Change the current stance 
	/// </summary>
	public void ChangeStance(){
		// A petrified hero cannot toggle. Otherwise the stance flips between NORMAL and the
		// sheet's single stance.
		if (StoneTime > 0) {
			return;
		}
		if (_currentStance == "NORMAL") {
			_currentStance = _info.Stance;
			GameObject.FindObjectOfType<SoundManager> ().PlaySound ("Stance_On");
		} else {
			_currentStance = "NORMAL";
			GameObject.FindObjectOfType<SoundManager> ().PlaySound ("Stance_Off");
		}
	}

	/// <summary>
	/// Change the weapon of the hero -for fun
	/// </summary>
	/// <param name="weapon">Weapon.</param>
	public void ChangeCurrentWeapon(Item_Infos weapon) {
		
		CurrentStuff.Weapon = weapon;
		
		// weapon must be non-null because its Id picks the sprite.
		GetChildSpriteWithTag ("weapon").sprite = GameObject.FindObjectOfType<SpriteCollection> ().GetAnimatedItemSpriteWithId (weapon.Id);
	}
	
    /// <summary>
    /// Getting the weapon sprite
    /// </summary>
    /// <param name="t">T.</param>
	private SpriteRenderer GetChildSpriteWithTag(string t) {
		// Searches only direct children of SubPicture and returns the first child with the tag, or
		// null if none match.
		foreach (Transform child in transform.FindChild("Picture").FindChild("SubPicture").transform) {
			if(child.tag == t) {
				return child.GetComponent<SpriteRenderer>();
			}
		}
		return null;
	}

    /// <summary>
    /// Getting the sheild sprite
    /// </summary>
	private SpriteRenderer GetShieldSprite() {
		// The shield sprite is looked up among the direct children of leftArm.
		foreach (Transform child in transform.FindChild("Picture").FindChild("SubPicture").FindChild("leftArm").transform) {
			if(child.tag == "shield") {
				return child.GetComponent<SpriteRenderer>();
			}
		}
		return null;
	}

    /// <summary>
    /// Change the armor of the hero -for fun
    /// </summary>
    /// <param name="armor">Armor.</param>
    public void ChangeCurrentArmor(Item_Infos armor) {

        CurrentStuff.Armor = armor;

        // Null armor hides the shield and stops before any sprite lookup.
        if (armor == null) 
        {
            GetShieldSprite().enabled = false;
            return;
        }

        GetShieldSprite().enabled = true;
		GetShieldSprite().sprite = GameObject.FindObjectOfType<SpriteCollection> ().GetAnimatedItemSpriteWithId (armor.Id);

    }

    /// <summary>
    /// Change the weapon rune
    /// </summary>
    /// <param name="rune">Rune.</param>
    public void ChangeCurrentWeaponRune(Item_Infos rune) {
		CurrentStuff.Weapon_Rune = rune;
	}

    /// <summary>
    /// Change the armor rune
    /// </summary>
    /// <param name="rune">Rune.</param>
    public void ChangeCurrentArmorRune(Item_Infos rune) {
		CurrentStuff.Armor_Rune = rune;
	}
	
    /// <summary>
    /// Get the adventurer attack
    /// </summary>
    public override Attack GetAttack ()
	{
		#region Attack's type

		// strBonus multiplies attack. SHIELD, DANCE and ANTISPELL divide by STANCE_BUFF, and WEIGH
		// multiplies by it. Any COURAGE or MARTYR stance then multiplies by STANCE_BUFF*3/5, and
		// the snake totem by 3/4. WEIGH with courage active gives STANCE_BUFF² × 3/5.
		float strBonus = 1;
		if (_currentStance == "SHIELD" || _currentStance == "DANCE" || _currentStance == "ANTISPELL") {
			strBonus = 1f / Variables.STANCE_BUFF;
		}
		if (_currentStance == "WEIGH") {
			strBonus = Variables.STANCE_BUFF;
		}
		if (GameObject.FindObjectOfType <GameController> ().IsAnyStancing ("COURAGE") ||
			GameObject.FindObjectOfType <GameController> ().IsAnyStancing ("MARTYR")) {
			strBonus = strBonus * Variables.STANCE_BUFF * 3 / 5;
		}
		if (PlayerInfos.CHOSEN_TOTEM == PlayerInfos.TOTEM_SNAKE) {
			strBonus = strBonus * 3 / 4;
		}
		
		float atk = 0;
		// The weapon modifier's sign picks the kind of attack. A non-negative modifier gives a
		// positive physical attack from STRENGTH, plus an earth-rune modifier if present. A
		// negative modifier gives a negative magical attack from INTEL. For example, INTEL 4,
		// modifier -2 and bonus 1 give -6.
		if (CurrentStuff.Weapon.Modifier >= 0) {
			if (CurrentStuff.Weapon_Rune != null && CurrentStuff.Weapon_Rune.ExtraVariable == Item_Data.RUNE_EARTH) {
				atk = (_info.STRENGTH + CurrentStuff.Weapon_Rune.Modifier + CurrentStuff.Weapon.Modifier) * strBonus;
			} else {
				atk = (_info.STRENGTH + CurrentStuff.Weapon.Modifier) * strBonus;
			}
		}
        else
        {
			// Clamped to at most -1, so a weak magical hit still counts as magical. For example,
			// INTEL 0 and modifier -0.5 give -0.5, which becomes -1.
			atk = Mathf.Min (-1, (-_info.INTEL + CurrentStuff.Weapon.Modifier) * strBonus);
		}
		#endregion
		
		//BUFF THAT EXISTE!
		if (strengthTime > 0 && atk > 0) {
			atk *= Variables.STANCE_BUFF;
		} else if (buffMagicTime > 0 && atk < 0) {
			atk *= Variables.STANCE_BUFF;	
		}
	
		/* Calculate attack type */
		int atkType = Attack.ATTACK_TYPE_NORMAL;
	
		/* Ranged weapon = ranged attack */
		if (CurrentStuff.Weapon.ExtraVariable == "RANGED") {
			atkType = Attack.ATTACK_RANGED;
		}
		
		if (_currentStance == "CHINK") {
			atkType = Attack.ATTACK_TYPE_CHINK;
		}
		
		if (_currentStance == "PRECISION" || _currentStance == "FOCUS" || buffPrecisionTime > 0) {
			atkType = Attack.ATTACK_TYPE_PRECISE;
		}
		
		return new Attack(atk, atkType);
	}

    /// <summary>
    /// Can the hero hit?
    /// </summary>
    protected override bool canAttack() {
		// A ranged weapon may attack whenever GameController reports any hero in front of a
		// monster. Otherwise the base rule decides.
		if (CurrentStuff.Weapon.ExtraVariable == "RANGED" &&
			GameObject.FindObjectOfType <GameController>().IsAnyHeroInFrontOfMonster()) {
			return true;	
		}
		return base.canAttack();
	}

    /// <summary>
    /// Launch the attack
    /// </summary>
    protected override void attack() {
		// The controller is notified after the base attack has run.
		base.attack ();
		GameObject.FindObjectOfType <GameController> ().AdventurerAttack (this);
	}

    /// <summary>
    /// Step back from "movement"
    /// </summary>
    private void stepBack() {
		// Records the picture's x so cancelStepBack can snap back to it. UpdateLoop moves the
		// picture from -0.2 toward 0.
		_backed = true;
		_backInitX = transform.FindChild("Picture").transform.localPosition.x;
		_backOffsetX = - 0.2f;
	}

    /// <summary>
    /// Cancel that movement
    /// </summary>
    private void cancelStepBack() {
		// Restores the recorded x at once and ends the easing.
		if (!_backed) 
			return;
		_backed = false;
		var pic = transform.FindChild ("Picture").transform;
		pic.localPosition = new Vector3 (_backInitX, pic.localPosition.y, pic.localPosition.z);
	}

    /// <summary>
    /// Advance the battlefield
    /// </summary>
    protected override bool advance() {
		// Only moves the picture and effects forward by 0.8 when the base move succeeds. Any
		// step-back is cancelled first so its recorded x does not override the shift.
		if (!base.advance ())
			return false;
		
		cancelStepBack ();
		
		var pic = transform.FindChild ("Picture").transform;
		pic.localPosition = new Vector3 (pic.localPosition.x + 0.8f, pic.localPosition.y, pic.localPosition.z);
		
		var charfx = transform.FindChild ("CharacterFX").transform;
		charfx.localPosition = new Vector3 (charfx.localPosition.x + 0.8f, charfx.localPosition.y, charfx.localPosition.z);
		

		base.advance ();
		
		return true;
	}

    /// <summary>
    /// Go backward
    /// </summary>
    protected override bool goback() {
		// Mirrors advance by shifting 0.8 to the left.
		if (!base.goback()) 
			return false;
		
		cancelStepBack ();
		
		var pic = transform.FindChild ("Picture").transform;
		pic.localPosition = new Vector3 (pic.localPosition.x - 0.8f, pic.localPosition.y, pic.localPosition.z);
		
		var charfx = transform.FindChild ("CharacterFX").transform;
		charfx.localPosition = new Vector3 (charfx.localPosition.x - 0.8f, charfx.localPosition.y, charfx.localPosition.z);

		return true;
	}

    /// <summary>
    /// Display the attack FX
    /// </summary>
    protected override void displayAttackFx() {
		// Places the sword effect 0.5 above the picture origin, flipped horizontally with an x
		// scale of -1.
		var sword = (GameObject)Instantiate(FXcollections.GetFX("FX_Attack"));
		sword.transform.parent = transform.FindChild("Picture");

		sword.transform.localPosition = new Vector3(0, 0.5f, 0);
		sword.transform.localScale = new Vector3(-1, 1, 1);
	}
	
	/// <summary>
	/// Get the armor
	/// </summary>
	/// <returns>The armor.</returns>
	protected override int GetArmor ()
	{
		// Integer arithmetic throughout. GUARD or petrification multiplies by STANCE_BUFF, WEIGH
		// by STANCE_BUFF*3/4 with the remainder dropped, an ally SHIELD or MARTYR multiplies
		// again, and FOCUS, CHINK or COURAGE divides.
		int armor =  _info.RESISTANCE + GetArmorModifier ();
		if (_currentStance == "GUARD" || StoneTime > 0) {
			armor *= Variables.STANCE_BUFF;
		}
		if (_currentStance == "WEIGH") {
			armor = armor * Variables.STANCE_BUFF * 3 / 4;
		}
		if (GameObject.FindObjectOfType <GameController> ().IsAnyStancing ("SHIELD") ||
			GameObject.FindObjectOfType <GameController> ().IsAnyStancing ("MARTYR")) {
			armor *= Variables.STANCE_BUFF;
		}
		if (_currentStance == "FOCUS" || _currentStance == "CHINK" || _currentStance == "COURAGE") {
			armor /= Variables.STANCE_BUFF;
		}


		// The earth rune is added after the stance multipliers, so stances do not scale it but the
		// surround malus below does.
		if (CurrentStuff.Armor_Rune != null && CurrentStuff.Armor_Rune.ExtraVariable == Item_Data.RUNE_EARTH) {
			armor += Mathf.FloorToInt(CurrentStuff.Armor_Rune.Modifier);
		}

		// GetSurroundedMalus returns 1 for the small malus and 2 for the big one, and each divides
		// armor.
		if (GameObject.FindObjectOfType<GameController> ().GetSurroundedMalus () == 1) {
			armor = Mathf.RoundToInt(armor/Variables.SURROUNDED_SMALL_MALUS);
		}
		if (GameObject.FindObjectOfType<GameController> ().GetSurroundedMalus () == 2) {
			armor /= Variables.SURROUNDED_BIG_MALUS;
		}
		return Mathf.RoundToInt(armor);
	}
	
	/// <summary>
	/// Get the magic protection
	/// </summary>
	/// <returns>The magical protection.</returns>
	protected override int GetMagicalProtection ()
	{
		// The multiplier starts at 1 and is cut by the surround malus. The armour modifier's
		// magnitude also counts toward magical protection.
		float bonus = 1;
		// Any ANTISPELL stance in the party raises the multiplier to STANCE_BUFF before the
		// surround malus divides it.
		if (GameObject.FindObjectOfType <GameController> ().IsAnyStancing ("ANTISPELL")) {
			bonus = Variables.STANCE_BUFF;
		}

		if (GameObject.FindObjectOfType<GameController> ().GetSurroundedMalus () == 1) {
			bonus /= Variables.SURROUNDED_SMALL_MALUS;
		}
		if (GameObject.FindObjectOfType<GameController> ().GetSurroundedMalus () == 2) {
			bonus /= Variables.SURROUNDED_BIG_MALUS;
		}

		if (CurrentStuff.Armor_Rune != null && CurrentStuff.Armor_Rune.ExtraVariable == Item_Data.RUNE_WATER) {
			// For example, WISDOM 4 and armor modifier -3 (magnitude 3) give 7 × bonus, plus a
			// water-rune modifier if present.
			return Mathf.RoundToInt(bonus*(_info.WISDOM + CurrentStuff.Armor_Rune.Modifier + GetMagicArmorModifier ()));
		}
		return Mathf.RoundToInt(bonus*(_info.WISDOM + GetMagicArmorModifier ()));
	}

    /// <summary>
    /// Can the hero dodge?
    /// </summary>
    protected override int GetDodge() {
		// Being heavily surrounded removes dodge entirely. The wind rune bonus counts in every
		// stance.
		if (GameObject.FindObjectOfType<GameController> ().GetSurroundedMalus () == 2) {
			return 0;
		}
		// DANCE and CHINK return before the HasNoDodge check, so that check zeroes dodge only in
		// other stances.
		int dodge = _info.DODGE;
		if (CurrentStuff.Armor_Rune != null && CurrentStuff.Armor_Rune.ExtraVariable == Item_Data.RUNE_WIND) {
			dodge += Mathf.FloorToInt(CurrentStuff.Armor_Rune.Modifier);
		}
		if (_currentStance == "DANCE") {
			return dodge * Variables.STANCE_BUFF;
		}
		if (_currentStance == "CHINK") {
			return dodge / Variables.STANCE_BUFF;
		}
		return HasNoDodge () ? 0 : dodge;
	}
	
    /// <summary>
    /// Obtains the dextery
    /// </summary>
	/// <returns>The dextery</returns>
	protected override int GetDexterity() {
		int dexterity;
		// A wind rune on the weapon adds its modifier to base dexterity. The stances below then
		// divide it by STANCE_BUFF (integer division) or, for UNHIDE, multiply it.
		if (CurrentStuff.Weapon_Rune != null && CurrentStuff.Weapon_Rune.ExtraVariable == Item_Data.RUNE_WIND) {
			dexterity = Mathf.RoundToInt(base.GetDexterity () + CurrentStuff.Weapon_Rune.Modifier);
		} else {
			dexterity = base.GetDexterity ();
		}
		if (_currentStance == "GUARD" || _currentStance == "SHIELD" || _currentStance == "PRECISION" || _currentStance == "WEIGH" || _currentStance == "COURAGE") {
			dexterity /= Variables.STANCE_BUFF;
		} else if (_currentStance == "UNHIDE") {
			dexterity *= Variables.STANCE_BUFF;
		}
		return dexterity;
	}

	public override int GetLuck ()	//Charisma-related
	{
		return base.GetLuck ();
	}

    /// <summary>
    /// Get the attack delay
    /// </summary>
    protected override float GetNextAttackTime() {
		
		float attackSpeed = base.GetNextAttackTime ();
		return attackSpeed;
	}

    /// <summary>
    /// Assign the levels
    /// </summary>
    /// <param name="count">How many levels will the warrior gain?</param>
    public void GetLevels(int count) {
		// A numbed hero gets an error sound and gains no levels.
		if (numbTime > 0) {
            GameObject.FindObjectOfType<SoundManager>().PlaySound("Error");
			return;
		}
		// If no level-up is pending, one stacked level is spent at once to fill the bar. For
		// example, count 2 at XP 0 fills the bar and leaves 1 stacked for PickSkill.
		StackedLevels += count;
		if (_currentXp != Variables.XP_TO_LEVEL) {
			GetXP(Variables.XP_TO_LEVEL);
			StackedLevels--;
		}
	}
	
	/// <summary>
	/// Gets the XP.
	/// </summary>
	/// <param name="xp_to_get">Xp to get.</param>
	public void GetXP(int xp_to_get = 1) {
		// XP is ignored while numbed.
		if (numbTime > 0) {
			return;
		}
		
		// Each wisdom rune, weapon or armor, adds 1 per gain before clamping. For example, XP 1
		// with both runes and a gain of 1 adds 3.
		if (_currentXp < Variables.XP_TO_LEVEL) {
			var mod = xp_to_get;
			if (CurrentStuff.Weapon_Rune != null && CurrentStuff.Weapon_Rune.ExtraVariable == Item_Data.RUNE_WISDOM) {
				mod += 1;
			}
			if (CurrentStuff.Armor_Rune != null && CurrentStuff.Armor_Rune.ExtraVariable == Item_Data.RUNE_WISDOM) {
				mod += 1;
			}
			_currentXp = Mathf.Min(_currentXp+mod, Variables.XP_TO_LEVEL);
			// Filling the bar shows the icon, rolls skill choices and fires hint 3. The choices
			// stay until PickSkill runs.
			if (_currentXp >= Variables.XP_TO_LEVEL) {
				//Ready to level up!
				GameObject.FindObjectOfType<SoundManager>().PlaySound("LevelReady");
				transform.FindChild("LevelUpIcon").GetComponent<SpriteRenderer>().enabled = true;
				CurrentSkillsToPick = _info.GetRandomLevellingSkills();
				GameObject.FindObjectOfType<GameController>()._hint.CheckHint(3);
			}
		} else {
			// With the bar already full, only a gain of exactly 3 turns into a stacked level.
			// Other gains are dropped.
			if (xp_to_get == 3) {
				StackedLevels += 1;
			}
		}
	}
	
	/// <summary>
	/// Determines whether this instance is ready to level.
	/// </summary>
	/// <returns><c>true</c> if this instance is ready to level; otherwise, <c>false</c>.</returns>
	public bool IsReadyToLevel()
	{
		return _currentXp >= Variables.XP_TO_LEVEL;
	}
	
	/// <summary>
	/// Gets the skill with the specified id
	/// </summary>
	/// <returns>The skill with identifier.</returns>
	/// <param name="id">Identifier.</param>
	public string GetSkillWithId(int id)
	{
		// CurrentSkillsToPick stays null until the first full bar rolls choices, and id must fall
		// within the rolled array.
		return CurrentSkillsToPick[id];

	}

    /// <summary>
    /// Pick your skill
    /// </summary>
	public void PickSkill(int id)
	{
		
		//Update gameplay
		_currentXp = 0;
		transform.FindChild ("LevelUpIcon").GetComponent<SpriteRenderer> ().enabled = false;
		CurrentLevel++;
		// Tracks the highest level any hero has reached.
		PlayerInfos.MAX_LEVEL_CHARACTER = Mathf.Max (CurrentLevel, PlayerInfos.MAX_LEVEL_CHARACTER);
		
		GameObject.FindObjectOfType<SoundManager>().PlaySound("LevelDone");
		
		//Update game stats
		switch (CurrentSkillsToPick[id])
		{
		// Each code raises one sheet stat by 1. HEA also adds 10 current health and refreshes the
		// health display. Unknown codes level up with no stat gain.
		case "STR":
			_info.STRENGTH++;
			break;
		case "RES":
			_info.RESISTANCE++;
			break;
		case "DEX":
			_info.DEXTERITY++;
			break;
		case "INT":
			_info.INTEL++;
			break;
		case "WIS":
			_info.WISDOM++;
			break;
		case "HEA":
			_info.HEALTH++;
			_currentHealth+=10;
			updateHealth();
			break;
		case "LCK":
			_info.LUCK++;
			break;
		case "CHA":
			_info.CHARISMA++;
			break;
		case "DOD":
			_info.DODGE++;
			break;
		case "SP":
			_info.SpecialPower++;
			break;
		default:
			break;
		}

		// Must follow the switch, because GetXP re-rolls CurrentSkillsToPick for the next pending
		// level.
		if (StackedLevels > 0) {
			StackedLevels--;
			GetXP (Variables.XP_TO_LEVEL);
		}

		GameObject.FindObjectOfType<GameController> ()._hint.CheckHintCompletion (3);
		
	}
	
	public void Select()
	{
		transform.FindChild("SelectionSprite").GetComponent<SpriteRenderer>().enabled = true;
	}
	
	public void Unselect()
	{
		transform.FindChild("SelectionSprite").GetComponent<SpriteRenderer>().enabled = false;
	}
	
	public int GetArmorModifier()
	{
		// Without armor, both armor modifiers are 0.
		if (CurrentStuff.Armor == null) {
			return 0;
		}
		
		return Mathf.RoundToInt(CurrentStuff.Armor.Modifier);
	}

	public int GetMagicArmorModifier()
	{
		if (CurrentStuff.Armor == null) {
			return 0;
		}
		
		// Uses the modifier's magnitude, so a negative armor modifier still adds magical
		// protection.
		return Mathf.RoundToInt(Mathf.Abs(CurrentStuff.Armor.Modifier));
	}	

	

	public bool CanBeSwitched() {
		// A downed hero can always be switched. A living one is blocked only while tangled.
		if (!alive) {
			return true;
		}
		if (TangleTime > 0) {
			return false;	
		}
		return true;
	}
	
	/// <summary>
	/// Animate this meaty-body
	/// </summary>
	/// <param name="id">identifier</param>
	public override void Animate (string id)
	{
        // Re-enables the first Animator found in the children, which StopAnimation disabled, then
        // maps "special" to the "power" state.
        if (!GetComponentInChildren<Animator> ().enabled) {
			GetComponentInChildren<Animator> ().enabled = true;
        }
        string newId = (id == "special" ? "power" : id);

        transform.FindChild ("Picture").FindChild ("SubPicture").GetComponentInChildren<Animator> ().Play(newId);
    }

	/// <summary>
	/// Stop that break-dance? 
	/// </summary>
	public override void StopAnimation ()
	{
		// Freezes the hero by disabling the first Animator found in the children. Animate turns it
		// back on.
		GetComponentInChildren<Animator> ().enabled = false;
	}
}
