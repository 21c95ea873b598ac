/*
 * Tunable balance constants, plus the formulas that turn stats into damage, cooldown, health,
 * dodge, healing and a charisma roll.
 */
using UnityEngine;

public class Variables
{
	public static int XP_TO_LEVEL = 3;
	
	public static int SPECIAL_MAX = 5;
	
	public static int ULTRA_MAX = 25;
	public static float ULTRA_TIME = 15.0f;
	public static int ULTRA_EFFECT = 2;
	
	public static int STANCE_BUFF = 2;
	
	public static int BAD_ATTACK_COEFF = 2;
	
	public static int TIME_BETWEEN_PHASE = 3;
	
	public static float SHRINE_TIME = 6f;
	
	public static float LOOT_POTION_PROBA = 0.3f;
	public static float LOOT_SCROLL_PROBA = 0.1f;
	
	public static float SPEC_VAMPIRE_PV_LOST_TIME = 4f;
	public static float POISON_FREQUENCY = 3f;
	
	public static float MONSTER_BUFF_COEFF = 1.25f;
	
	public static float PROBA_MODULE = 0.5f;
	public static int SPECIAL_HEAL_COEFF = 5;
	
	public static int SPECIAL_MONSTER_MAX_USE = 6;
	public static float SURROUNDED_SMALL_MALUS = 1.5f;
	public static int SURROUNDED_BIG_MALUS = 2;
	
	public static float SPEED_COEFF = 1f;
	
	/// <summary>
	/// Any nonzero attack deals at least 1. For example, atk 10 against res 4 gives max(6, -0.4) +
	/// 6 = 12. A negative atk deals twice its size minus wisdom, so atk -3 with wis 2 gives 4.
	/// </summary>
	public static int GetDamages(float atk, int res, int wis){
		if (atk == 0)
		{
			return 0; 
		}
		if (atk >= 0){
			return Mathf.Max (1, Mathf.RoundToInt(Mathf.Max(Mathf.Max (atk - res, -res/atk) + atk * 3/5, 0)));
		}
		
		return Mathf.Max (1, Mathf.RoundToInt(Mathf.Max(0, -atk * 2 - wis)));
	}
	
	/// <summary>
	/// Divisions here are integer. Dex 10 gives 6 - 80/30 = 4, dex 20 gives 0.7 + 1 = 1.7, dex 21
	/// to 31 give 0.7, and above 31 it is 1.3, all divided by SPEED_COEFF.
	/// </summary>
	public static float GetAttackCooldownWithDexterity(int dex){
		if (dex > 31){
			return 1.3f / SPEED_COEFF;
		}
		if (dex < 16){
			return (6 - 8 * dex / 30) / SPEED_COEFF;
		}
		return (0.7f + 20 / dex) / SPEED_COEFF;
	}
	
	public static int GetMaxHealth(int h){
		return h * 10;
	}
	
	public static bool GetDodge(int dod){
		int newDodge = 0;
		if (dod > 10){
			newDodge = Mathf.RoundToInt(4 * Mathf.Log (dod * 1.3f));
		} else {
			newDodge = dod;
		}
		
		return Random.value*20 < newDodge;
	}
	
	public static bool GetMagicalDodge(int wis, int dod){
		if (dod == 0){
			return false;
		}
		
		return Random.value*20 < (wis+dod)/2;
	}
	
	/// <summary>
	/// Each power point adds ceil(6 - i/2), at least 1. So pow 3 heals 5 + 5 + 6 = 16, and zero or
	/// negative power heals 0.
	/// </summary>
	public static int GetHeal(int pow){
		int healAmount = 0;
		for ( int i = pow ; i > 0 ; i--){
			healAmount += Mathf.Max (1, Mathf.CeilToInt(6 - i * 0.5f));
			}
		return  healAmount;
	}
	
	public static bool GetItem(int totalLuck){
		return true;
	}
	
	/// <summary>
	/// rnd falls in 5 to 13. Beating it gives 1, beating half of it (integer-halved) gives 0, and
	/// anything lower gives -1.
	/// </summary>
	public static int GetGnomeBonus(int totalCharisma){
		int rnd = 5 + Mathf.RoundToInt(Random.value*8);
		if (totalCharisma > rnd){
			return 1;
		}
		if (totalCharisma > rnd/2){
			return 0;
		}
		return -1;
	}
}
