/*
 * Describes one hit as a power value plus an integer type code from the static constants; the type
 * defaults to 0, the normal type.
 */
using UnityEngine;

public class Attack {

	public static int ATTACK_TYPE_NORMAL = 0;
	public static int ATTACK_TYPE_CHINK = 1;
	public static int ATTACK_TYPE_FLAT = 2;
	public static int ATTACK_TYPE_PRECISE = 3;
	public static int ATTACK_RANGED = 4;
	public static int ATTACK_ABSOLUTE = 5;
	public static int ATTACK_INSTANT_KILL = 6;
	public static int ATTACK_ASTRAL = 7;

	public float Power;
	public int Type;

	public Attack(float power, int type = 0){
		Power = power;
		Type = type;
	}
}
