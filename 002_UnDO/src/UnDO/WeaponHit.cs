/*
 * Carries one damage event: the amount, the weapon, the target and the attacker, plus flags for
 * crippling, stun length and type, and destruction. The four-argument constructor fills the first
 * four fields; all other fields keep their default values until set.
 */
namespace UnDO
{
	public class WeaponHit
	{
		public enum StunType
		{
			Normal,
			Poision
		}

		public int Damage;
		public BaseWeapon Weapon;
		public BaseCharacter Target;
		public BaseCharacter Attacker;
		public bool IsCrippling;
		public float StunSeconds;
		public bool DestroyImmediate;
		public bool CancelResurrectionIfDestroyed;
		public StunType stunType;

		/// <summary>
		/// The weapon may be null, as with area damage, where only the attacker is known.
		/// </summary>
		public WeaponHit(int damage, BaseWeapon weapon, BaseCharacter target, BaseCharacter attacker)
		{
			Damage = damage;
			Weapon = weapon;
			Target = target;
			Attacker = attacker;
		}

		public WeaponHit()
		{
		}
	}
}
