/*
 * Drives one fighter in battle. Each frame, UpdateLoop fades out a dead fighter, eases the life
 * gauge toward the real health ratio, counts down alterations, fills the attack gauge and triggers
 * attack. Incoming blows go through GetHit, which rolls instant kills and dodges, reduces power by
 * armor or protection through Variables.GetDamages, shows effects and calls die at zero health.
 * Alteration setters store a remaining time and its starting maximum, whose ratio is sent to the
 * AltManager every frame. Initialize creates that manager, so it must run before any alteration is
 * applied.
 */
using UnityEngine;

public class Protagonist : MonoBehaviour {
	public bool IsAlly = true;
	/// <summary>
	/// Base stats read by every stat getter; Initialize builds its skill probability sheet.
	/// </summary>
	public ProtagonistSheet _info;
	/// <summary>
	/// Null until Initialize runs; every alteration call goes through it.
	/// </summary>
	protected AltManager _altManager = null;

	/// <summary>
	/// Counts down from 100 to 0. The attack gauge shows 1 - value/100, and reaching 0 triggers
	/// attack.
	/// </summary>
	private float _attackCooldown = 100;
	/// <summary>
	/// Initialize replaces this default with Variables.GetMaxHealth(GetHealth()).
	/// </summary>
	public int _currentHealth = 100;
	
	/// <summary>
	/// While positive, UpdateLoop returns right after counting it down, so poison, other
	/// alterations, cooldown and attacks all stand still.
	/// </summary>
	protected float _freezeTime = 0;
	/// <summary>
	/// Each ...MaxTime field holds the duration set when its alteration began, so remaining/max
	/// gives the fraction, from 1 down to 0, passed to UpdateAlteration.
	/// </summary>
	private float _freezeMaxTime = 0;
	private float _charmMaxTime = 0;
	public float CharmTime = 0;
	private float _poisonMaxTime = 0;
	public float PoisonTime = 0;
	/// <summary>
	/// Countdown to the next poison tick, reset to Variables.POISON_FREQUENCY after each tick.
	/// </summary>
	public float PoisonDamages = 0;
	public float StoneTime = 0;
	private float _stoneMaxTime = 0;
	public float SlowTime = 0;
	private float _slowMaxTime = 0;
	public float DispelTime = 0;
	private float _dispelMaxTime = 0;
	public float WeakTime = 0;
	private float _weakMaxTime = 0;
	public bool alive = true;

	/// <summary>
	/// Set by advance, together with a one-second wait after which UpdateLoop calls goback.
	/// </summary>
	private bool _advanced = false;
	/// <summary>
	/// Hit recoil: goDown lowers Picture by 0.05 and stores the old y in _prevY, then UpdateLoop
	/// raises it back.
	/// </summary>
	private bool _down = false;
	protected bool _backed = false;
	protected float _backOffsetX;
	protected float _backInitX;
	private float _prevY;
	/// <summary>
	/// Drives the death fade, falling from 1 to 0.
	/// </summary>
	private float _alpha = 1;
	/// <summary>
	/// Displayed gauge value, which trails the real ratio by at most 0.05 per frame.
	/// </summary>
	private float _currentHealthRatio = 1;
	private float _waitingTimeAfterAttack = 0;

	void Start() {
		Initialize();
	}

	public virtual void Initialize() {
		_currentHealth = Variables.GetMaxHealth(GetHealth());
		updateHealth();
		alive = true;
		_attackCooldown = 100;
		_waitingTimeAfterAttack = 0;
		// A fresh AltManager on every call discards any earlier alteration state.
		_altManager = new AltManager(this);
		_info.InitSkillsProbaSheet();
		_alpha = 1;
		setColor(new Color32((byte)255, (byte)255, (byte)255, (byte)255));
	}

	//Main fight loop (Attacking...)
	protected virtual void UpdateLoop() {
		// Unity's overloaded comparison makes this true once the component is destroyed, so the
		// loop stops there.
		if (this == null) return;

		// _alpha drops by 0.02 per frame, so about 50 frames from 1 to 0, and the sprite colour is
		// lerped between the two HSB colours by _alpha.
		if (!alive && transform.FindChild("Picture") != null && _alpha > 0) {
			_alpha -= 0.02f;
			setColor((Color32)HSBColor.Lerp(new HSBColor(1, 0, 1, 0), new HSBColor(1, 1, 1, 1), _alpha).ToColor());
		}

		//No need to continue doing stuff
		if (!alive) return;

		//Attack cooldown and jauge
		float nextHealthRatio = (float)((float)_currentHealth / (float)Variables.GetMaxHealth(GetHealth()));
		// Example: 30 of 120 max health gives 0.25. A gauge showing 0.4 reads 0.35, then 0.3, then
		// 0.25, with Max and Min keeping it from overshooting.
		if (nextHealthRatio != _currentHealthRatio) {
			if (nextHealthRatio < _currentHealthRatio) {
				_currentHealthRatio = Mathf.Max(_currentHealthRatio - 0.05f, nextHealthRatio);
			} else {
				_currentHealthRatio = Mathf.Min(_currentHealthRatio + 0.05f, nextHealthRatio);
			}
			transform.Find("HUD_Status").transform.Find("LifeJauge").GetComponent<Transform>().localScale = new Vector3(1, _currentHealthRatio, 1);
		}

		if (_freezeTime>0) {
			// Alteration times run on Time.deltaTime scaled by Variables.SPEED_COEFF.
			_freezeTime -= Time.deltaTime * Variables.SPEED_COEFF;

			_altManager.UpdateAlteration("freeze", _freezeTime / _freezeMaxTime);

			// On thaw, the tint set by Freeze is cleared and the idle animation resumes.
			if (_freezeTime<=0) {
				setColor(new Color32((byte)255, (byte)255, (byte)255, (byte)255));
				Animate("idle");
			}						
			return;
		}

		// Each time PoisonDamages runs out, an absolute attack of power 1 is applied, which skips
		// the dodge roll, armor, the hit effect and the hit sound.
		if (PoisonTime > 0) {
			PoisonTime -= Time.deltaTime * Variables.SPEED_COEFF;
			PoisonDamages-= Time.deltaTime * Variables.SPEED_COEFF;

			_altManager.UpdateAlteration("poison", PoisonTime / _poisonMaxTime);

			if (PoisonDamages <= 0) {
				PoisonDamages = Variables.POISON_FREQUENCY;
				GetHit(new Attack(1, Attack.ATTACK_ABSOLUTE), true, false);

				// A poison death happens outside any attack, so XP for a monster dying this way is
				// granted here.
				if (!alive && this is Monster) {
					GameObject.FindObjectOfType<GameController>().giveXPToAdventurer(getTargetTag(),tag);
				}
			}
		}

		if (CharmTime > 0) {
			CharmTime -= Time.deltaTime * Variables.SPEED_COEFF;

			_altManager.UpdateAlteration("charm", CharmTime / _charmMaxTime);
		}

		// Stone is checked after poison and charm, so those still tick. Its early return then
		// halts slow, dispel, weak, the cooldown and attacks.
		if (StoneTime > 0) {
			StoneTime -= Time.deltaTime * Variables.SPEED_COEFF;

			_altManager.UpdateAlteration("stone", StoneTime / _stoneMaxTime);

			setColor(new Color32((byte)183, (byte)178, (byte)170, (byte)255));

			if (StoneTime<=0) {
				Animate("idle");
				setColor(new Color32((byte)255, (byte)255, (byte)255, (byte)255));
			}
			return;
		}

		if (SlowTime>0) {
			SlowTime -= Time.deltaTime * Variables.SPEED_COEFF;

			_altManager.UpdateAlteration("slow", SlowTime / _slowMaxTime);
		}

		if (DispelTime > 0) {
			DispelTime -= Time.deltaTime * Variables.SPEED_COEFF;

			_altManager.UpdateAlteration("dispel", DispelTime / _dispelMaxTime);
		}

		if (WeakTime > 0) {
			WeakTime -= Time.deltaTime * Variables.SPEED_COEFF;

			_altManager.UpdateAlteration("weak", WeakTime / _weakMaxTime);
		}

		//Update attack cooldown
		if (_attackCooldown>0 && canAttack()) {
			_attackCooldown -= Time.deltaTime * 100 / GetNextAttackTime();
		}

		// Max keeps the bar width from going negative once the cooldown drops below 0.
		transform.Find("HUD_Status").transform.Find("AttackJauge").GetComponent<Transform>().localScale = new Vector3(Mathf.Max(0,1 - _attackCooldown / 100), 1, 1);

		//Try to attack if cooldown is reached
		if (_attackCooldown<=0) {
			attack();
		}

		// Timed in unscaled seconds.
		if (_advanced && _waitingTimeAfterAttack > 0) {
			_waitingTimeAfterAttack -= Time.deltaTime;

			if(_waitingTimeAfterAttack <= 0) {
				goback();
			}
		}

		// Picture rises 0.01 per frame until goUp snaps it to _prevY, so a 0.05 drop takes about
		// five frames.
		if (_down) {
			var i = transform.FindChild("Picture").transform.localPosition;
			if (i.y != _prevY) {
				transform.FindChild("Picture").transform.localPosition = new Vector3(transform.FindChild("Picture").transform.localPosition.x, transform.FindChild("Picture").transform.localPosition.y + 0.01f, transform.FindChild("Picture").transform.localPosition.z);
				if (transform.FindChild("Picture").transform.localPosition.y >= _prevY) {
					goUp();
				}
			}
		}
	}

	void Update() {
		UpdateLoop();
	}

	/// <summary>
	/// An attack goes ahead while the opposing fighter lives, or at any time while charmed.
	/// </summary>
	protected virtual bool canAttack() {
		//Permissions to attack
		return IsEnemyAlive() || CharmTime>0;
	}

	/// <summary>
	/// Checks only the first object with the opposing tag; if there is none, no enemy counts as
	/// alive.
	/// </summary>
	bool IsEnemyAlive() {
		if (GameObject.FindGameObjectWithTag(getTargetTag()) == null) {
			return false;
		}
		return GameObject.FindGameObjectWithTag(getTargetTag()).GetComponent<Protagonist>().alive;
	}

	/// <summary>
	/// The cooldown resets before anything else, so the next attack needs a full gauge refill.
	/// </summary>
	protected virtual void attack() {
		_attackCooldown = 100;
		
		Animate("attack");

		displayAttackFx();

		advance();
	}

	/// <summary>
	/// Returns false if already advanced, so an attack during the wait does not restart the
	/// one-second timer.
	/// </summary>
	protected virtual bool advance() {
		if (_advanced) return false;

		_advanced = true;
		_waitingTimeAfterAttack = 1f;

		return true;
	}

	protected virtual bool goback() {
		if (!_advanced) return false;

		_advanced = false;

		return true;
	}

	/// <summary>
	/// Ignored while down, so repeated hits never push Picture more than 0.05 below its rest y.
	/// </summary>
	protected virtual void goDown() {
		//Check if not already down
		if (_down) return;

		var unit = transform.FindChild("Picture").transform;

		//Move down
		_prevY = unit.localPosition.y;
		unit.localPosition = new Vector3(unit.localPosition.x, unit.localPosition.y - 0.05f, unit.localPosition.z);

		//Update info
		_down = true;
	}

	protected virtual void goUp() {
		//Check if should be moving up
		if (!_down) return;

		transform.FindChild("Picture").transform.localPosition = new Vector3(transform.FindChild("Picture").transform.localPosition.x, _prevY, transform.FindChild("Picture").transform.localPosition.z);

		//Update info
		_down = false;
	}

	/// <summary>
	/// Pairs adventurerN with monsterN, both ways, for N from 0 to 2; any other tag gets the
	/// fallback value.
	/// </summary>
	public string getTargetTag() {
		switch (tag) {
			case "adventurer1":
				return "monster1";
			case "adventurer2":
				return "monster2";
			case "adventurer0":
				return "monster0";
			case "monster1":
				return "adventurer1";
			case "monster2":
				return "adventurer2";
			case "monster0":
				return "adventurer0";
		}
		return "";
	}

	public virtual void Deactivate() {
		HideHud();
		alive = false;
	}

	public virtual void Activate() {
		alive = true;
		Transform hud = transform.FindChild("HUD_Status");
		hud.gameObject.SetActive(true);
	}

	public void HideHud() {
		Transform hud = transform.FindChild("HUD_Status");
		hud.gameObject.SetActive(false);
	}

	//Miscelaneous
	public virtual int GetHit(Attack atk, bool isChargingSpecial = true, bool noSound = false) {
		//Check for instant kill
		if (atk.Type == Attack.ATTACK_INSTANT_KILL) {
			// Rolls atk.Power times. A roll succeeds only if the HEALTH stat is under 10 and a
			// random fraction of max health exceeds current health: at 20 of 80 health, each roll
			// succeeds with chance 0.75.
			bool instakilled = false;
			for(int i=0; i<atk.Power; i++) {
				if (GetHealth()<10 && Random.value*Variables.GetMaxHealth(GetHealth())>_currentHealth) {
					instakilled = true;
				}
			}

			if (instakilled) {
				//Display number
				var fxTxt = (GameObject)Instantiate(FXcollections.GetFX("FloatingText"));
				fxTxt.GetComponent<FX_FloatingText>().Init("kill",new Color32((byte)255, (byte)0, (byte)0, (byte)255),transform.FindChild("HUD_Status"));

				die(false);
				return 0;
			} else {
				//Display number
				var fxTxt = (GameObject)Instantiate(FXcollections.GetFX("FloatingText"));
				fxTxt.GetComponent<FX_FloatingText>().Init("miss", new Color32((byte)255, (byte)0, (byte)0, (byte)255), transform.FindChild("HUD_Status"));

				GameObject.FindObjectOfType<SoundManager>().PlaySound("SwordSwing");
				return 0;
			}

		}

		//Chances to miss or take no damage
		if((atk.Type != Attack.ATTACK_ABSOLUTE && atk.Type != Attack.ATTACK_TYPE_PRECISE) && ((atk.Power>=0 && Variables.GetDodge(GetDodge())) || (atk.Power < 0 && Variables.GetMagicalDodge(GetMagicalProtection(), GetDodge())))) {
			//Display number
			var fxTxt = (GameObject)Instantiate(FXcollections.GetFX("FloatingText"));
			// Reached when the attack is neither absolute nor precise and the dodge roll passes:
			// Variables.GetDodge for non-negative power, Variables.GetMagicalDodge for negative
			// power.
			fxTxt.GetComponent<FX_FloatingText>().Init("miss", new Color32((byte)255, (byte)0, (byte)0, (byte)255),transform.FindChild("HUD_Status"));

			GameObject.FindObjectOfType<SoundManager>().PlaySound("SwordSwing");
			return 0;
		}

		//Display attack FX if not absolute
		if (atk.Type != Attack.ATTACK_ABSOLUTE) {
			// A ranged attack shows an explosion and negative power a magic burst; anything else
			// shows a slash, parented under Picture.
			GameObject attackFx;
			if (atk.Type == Attack.ATTACK_RANGED) {
				attackFx = (GameObject)Instantiate(FXcollections.GetFX("FX_Explo"));
			} else if (atk.Power<0) {
				attackFx = (GameObject)Instantiate(FXcollections.GetFX("FX_Magic"));
			} else {
				attackFx = (GameObject)Instantiate(FXcollections.GetFX("FX_Slash"));
			}
			attackFx.transform.parent = transform.FindChild("Picture");
			attackFx.transform.localPosition = new Vector3(0, 1);
		}

		//Compute damages
		int armor = GetArmor();
		int magicalProtection = GetMagicalProtection();

		//No armor for true damages
		if (atk.Type == Attack.ATTACK_TYPE_CHINK || atk.Type == Attack.ATTACK_ABSOLUTE) {
			armor = 0;
		}

		//Flat attack multiplies armor
		if (atk.Type == Attack.ATTACK_TYPE_FLAT) {
			armor *= Variables.BAD_ATTACK_COEFF;
		}

		int damages;
		// Astral attacks are resisted by GetChackra instead of magical protection.
		if (atk.Type == Attack.ATTACK_ASTRAL) {
			damages = Variables.GetDamages(atk.Power, armor, GetChackra());
		} else {
			damages = Variables.GetDamages(atk.Power, armor, magicalProtection);
		}

		// Nothing clamps health here, so it can drop below 0 before die runs.
		_currentHealth -= (int)damages;
		updateHealth();

		//Play sound
		if (atk.Power >= 0) {
			if (atk.Type == Attack.ATTACK_RANGED) {
				GameObject.FindObjectOfType<SoundManager>().PlaySound("GunShot");
			} else {
				if (atk.Type != Attack.ATTACK_ABSOLUTE) {
					GameObject.FindObjectOfType<SoundManager>().PlaySound("SwordHit");
				}
			} 
		} else {
			if (!noSound) {
				GameObject.FindObjectOfType<SoundManager>().PlaySound("MagicalAttack");
			}
		}

		// An adventurer's losses also add to the global total and to the current fight's damage
		// counter.
		if (this is Adventurer) {
			PlayerInfos.TOTAL_LOST_PV += damages;
			GameObject.FindObjectOfType<GameController>()._currentFight_damageTaken += damages;
		}

		//Display number
		Color32 col;
		if (atk.Type == Attack.ATTACK_ASTRAL) {
			col = new Color32((byte)255, (byte)0, (byte)255, (byte)255);
		} else if (atk.Power>=0) {
			col = new Color32((byte)255, (byte)0, (byte)0, (byte)255);
		} else {
			col = new Color32((byte)255, (byte)255, (byte)0, (byte)255);
		}
		var fxDmg = (GameObject)Instantiate(FXcollections.GetFX("FloatingText"));
		fxDmg.GetComponent<FX_FloatingText>().Init(damages.ToString(),col,transform.FindChild("HUD_Status"));

		// die runs before goDown, so a killing blow still starts the recoil.
		if (_currentHealth <= 0) {
			die(false);
		}

		if (damages > 0) {
			goDown();
		}

		return (int)damages;
	}

	protected void updateHealth() {
		transform.Find("HUD_Status").transform.Find("HealthText").GetComponent<TextMesh>().text = _currentHealth.ToString();
	}

	/// <summary>
	/// Zeroes charm, stone, slow, weak, poison and dispel times but leaves freeze time as it is. It
	/// also destroys floating texts under the fighter, inactive ones included.
	/// </summary>
	public virtual void die(bool notDown = false) {
		Deactivate();
		alive = false;
		goback();

		//Delete floating texts
		var fxs = this.GetComponentsInChildren<FX_FloatingText>(true);
		foreach(FX_FloatingText fx in fxs) {
			Destroy(fx.gameObject);
		}

		CharmTime = 0;
		StoneTime = 0;
		SlowTime = 0;
		WeakTime = 0;
		PoisonTime = 0;
		DispelTime = 0;
	}

	/// <summary>
	/// factor scales the starting cooldown: 0.5 starts the gauge half full.
	/// </summary>
	public virtual void Reinit(float factor = 1) {
		_attackCooldown = 100 * factor;
		Animate("idle");
	}

	/// <summary>
	/// Animate and StopAnimation are empty hooks for subclasses to fill.
	/// </summary>
	public virtual void Animate(string id) {

	}

	public virtual void StopAnimation() {
		
	}

	/// <summary>
	/// Health is set to 0, not restored, so callers heal afterward, as HealWithFactor and HealMax
	/// do.
	/// </summary>
	public virtual void Revive() {
		alive = true;
		_currentHealth = 0;
		_alpha = 1;
		Activate();
	}

	/// <summary>
	/// Any heal also cures poison. Health is capped at max, but the floating text still shows the
	/// full requested value.
	/// </summary>
	public virtual void GetHeal(int value) {
		if (!alive) return;	//Need revive first

		if (PoisonDamages > 0 || PoisonTime>0) {
			PoisonDamages = 0;
			PoisonTime = 0;
			_altManager.RemoveAlteration("poison");
		}

		_currentHealth = Mathf.Min(Variables.GetMaxHealth(GetHealth()), _currentHealth + value);

		var fxHeal = (GameObject)Instantiate(FXcollections.GetFX("FX_Heal"));
		fxHeal.transform.parent = transform.FindChild("Picture");
		fxHeal.transform.localPosition = new Vector3(0, 0);
		fxHeal.GetComponent<Renderer>().sortingLayerName = "FXs";
		
		updateHealth();

		//Display number
		var fxHealTxt = (GameObject)Instantiate(FXcollections.GetFX("FloatingText"));
		fxHealTxt.GetComponent<FX_FloatingText>().Init(value.ToString(), new Color32((byte)0, (byte)255, (byte)0, (byte)255),transform.FindChild("HUD_Status"));
	}

	/// <summary>
	/// factor is a fraction of max health: 0.25 of 120 heals 30, so a dead fighter is revived at 0
	/// and ends at 30.
	/// </summary>
	public void HealWithFactor(float factor) {
		if (!alive) Revive();
		GetHeal(Mathf.RoundToInt(Variables.GetMaxHealth(GetHealth()) * factor));
	}

	/// <summary>
	/// After a revive, health is 0, so this heals the full maximum.
	/// </summary>
	public void HealMax() {
		if (!alive) Revive();
		GetHeal(Variables.GetMaxHealth(GetHealth()) - _currentHealth);
	}

	protected virtual void displayAttackFx() {
		var attackFx = (GameObject)Instantiate(FXcollections.GetFX("FX_Attack"));
		attackFx.transform.parent = transform.FindChild("Picture");
		attackFx.transform.localPosition = new Vector3(-0.8f, 0.8f);
	}

	/// <summary>
	/// When dead, emission is switched off only if it is on; when alive, it follows whether any
	/// monster is buffing.
	/// </summary>
	protected void updateFxBuff() {
		if (!alive) {
			//Check if buffing
			if (!transform.FindChild("FX_Buff").GetComponent<ParticleSystem>().enableEmission) return;
			transform.FindChild("FX_Buff").GetComponent<ParticleSystem>().enableEmission = false;
			return;
		}

		transform.FindChild("FX_Buff").GetComponent<ParticleSystem>().enableEmission = GameObject.FindObjectOfType<GameController>().IsAnyMonsterBuffing();
	}

	/// <summary>
	/// Tints every sprite under Picture, inactive ones included.
	/// </summary>
	protected void setColor(Color32 col) {
		SpriteRenderer[] rends = transform.FindChild("Picture").GetComponentsInChildren<SpriteRenderer>(true);
		foreach(SpriteRenderer i in rends) {
			i.color = col;
		}
	}

	/// <summary>
	/// Adds to the remaining time and resets the max to the new total, so the gauge restarts full.
	/// Ignored on a dead fighter.
	/// </summary>
	public void Freeze(int val) {
		if (!alive) return;

		_freezeTime += val;
		_freezeMaxTime = _freezeTime;

		_altManager.AddAlteration("freeze");

		StopAnimation();
		setColor(new Color32((byte)121, (byte)193, (byte)230, (byte)255));
	}

	/// <summary>
	/// Charm, weak, dispel, stone and slow replace the remaining time instead of adding to it.
	/// </summary>
	public void GetCharm(int val) {
		CharmTime = val;
		_charmMaxTime = val;
		
		_altManager.AddAlteration("charm");
	}

	/// <summary>
	/// Stacks durations: with 2 s left, adding 3 leaves 5 s and a max of at least 5. If
	/// PoisonDamages is at 0, the first tick lands on the next frame.
	/// </summary>
	public void GetPoison(float val) {
		//PoisonReset
		if (PoisonTime <= 0) {
			_poisonMaxTime = val;
		} else {
			_poisonMaxTime = Mathf.Max(_poisonMaxTime, PoisonTime + val);
		}

		PoisonTime += val;
		
		_altManager.AddAlteration("poison");
	}

	public void GetWeak(int val) {
		WeakTime = val;
		_weakMaxTime = val;

		_altManager.AddAlteration("weak");
	}

	public void GetDispel(int val) {
		DispelTime = val;
		_dispelMaxTime = val;

		_altManager.AddAlteration("dispel");
	}

	public void GetStone(float val) {
		StoneTime = val;
		_stoneMaxTime = val;

		_altManager.AddAlteration("stone");

		// Stone also cancels a pending advance.
		goback();
		Animate("idle");
		StopAnimation();
	}

	public void GetSlow(float val) {
		SlowTime = val;
		_slowMaxTime = val;

		_altManager.AddAlteration("slow");
	}

	/// <summary>
	/// Weak halves strength by integer division, so 7 gives 3.
	/// </summary>
	public virtual Attack GetAttack() {
		if (WeakTime>0) {
			return new Attack(_info.STRENGTH/2, 0);
		}

		return new Attack(_info.STRENGTH, 0);
	}

	protected virtual float GetNextAttackTime() {
		return Variables.GetAttackCooldownWithDexterity(GetDexterity());
	}

	protected virtual int GetDexterity() {
		if (SlowTime>0) {
			// Halved by integer division before rounding, so a DEXTERITY of 7 gives 3.
			return Mathf.RoundToInt((float)(_info.DEXTERITY / 2));
		}
		return _info.DEXTERITY;
	}

	protected virtual int GetArmor() {
		if (StoneTime>0) {
			return int.MaxValue;
		}
		return _info.RESISTANCE;
	}

	protected virtual int GetMagicalProtection() {
		return _info.WISDOM;
	}

	public int GetChackra() {
		// Integer average of five stats, truncated: totals of 25 and 29 both give 5.
		return Mathf.FloorToInt((float)((_info.LUCK + _info.CHARISMA + _info.WISDOM + _info.DEXTERITY+_info.DODGE)/5));
	}

	public int GetMaxHealth() {
		return Variables.GetMaxHealth(GetHealth());
	}

	protected virtual int GetHealth() {
		return _info.HEALTH;
	}

	protected virtual int GetDodge() {
		// A frozen or stoned fighter cannot dodge.
		if (HasNoDodge()) {
			return 0;
		}
		return _info.DODGE;
	}

	public virtual int GetLuck() {
		return _info.LUCK;
	}

	protected bool HasNoDodge() {
		return (_freezeTime>0)||(StoneTime>0);
	}
}

/// <summary>
/// Serializable stat block. GetClone shares the same array instances and leaves SkillsProbaSheet
/// unset on the copy.
/// </summary>
[System.Serializable]
public class ProtagonistSheet {
	public string Id;
	public string Name;
	public int STRENGTH = 0;
	public int RESISTANCE = 0;
	public int DEXTERITY = 0;
	public int DODGE = 0;
	public int INTEL = 0;
	public int WISDOM = 0;
	public int HEALTH = 0;
	public int LUCK = 0;
	public int CHARISMA = 0;
	public string[] StartingStuff;
	public string[] AcePoints;
	public string Special = string.Empty;
	public int SpecialPower = 2;
	public string Stance = string.Empty;
	public string Ultra = string.Empty;
	
	public int Specific = -1;
	public string[] Modules;
	public int ModuleStrength = 3;

	public AdventurerSkillSheet SkillsProbaSheet;

	public ProtagonistSheet() {
		if (ModuleStrength == 0) ModuleStrength = 3;		//Cas de sauvegarde
	}

	/// <summary>
	/// Uses the current stats, so it must run again after they change. GetRandomLevellingSkills
	/// needs it first.
	/// </summary>
	public void InitSkillsProbaSheet() {
		SkillsProbaSheet = new AdventurerSkillSheet(STRENGTH,RESISTANCE,DEXTERITY,DODGE,INTEL,WISDOM,HEALTH,LUCK,CHARISMA, SpecialPower);
	}

	public ProtagonistSheet GetClone(bool lowerSpecial = false) {
		var i = new ProtagonistSheet();
		i.Id = Id;
		i.Name = Name;
		i.STRENGTH = STRENGTH;
		i.RESISTANCE = RESISTANCE;
		i.DEXTERITY = DEXTERITY;
		i.DODGE = DODGE;
		i.INTEL = INTEL;
		i.WISDOM = WISDOM;
		i.HEALTH = HEALTH;
		i.LUCK = LUCK;
		i.CHARISMA = CHARISMA;
		i.Special = Special;
		i.SpecialPower = SpecialPower;
		i.Stance = Stance;
		i.StartingStuff = StartingStuff;
		i.Ultra = Ultra;
		i.Specific = Specific;

		i.AcePoints = AcePoints;

		//Modules
		i.Modules = Modules;
		i.ModuleStrength = ModuleStrength;
		// Only the clone's ModuleStrength drops by one.
		if (lowerSpecial) i.ModuleStrength--;

		return i;
	}

	public string[] GetRandomLevellingSkills() {
		var introSkillsPot = SkillsProbaSheet.GetRandomUniqueSkill();

		return introSkillsPot.ToArray();
	}
}
