/*
 * Holds the equipment constants and turns data records into stat objects. GetClubStats and
 * GetWeaponStats copy fields from an NGCore data record into a new ClubStats or WeaponStats. The
 * one exception is a putter record, which gets the values of defaultPutter instead of its own.
 * Every other member is a public static field: prototype vectors, min/max/increment limits, and
 * preset stat sets grouped as default, cTier, aTier and bTier. None of these fields is readonly,
 * so any code can reassign them and every later reader sees the change.
 */
using UnityEngine;
using Data = NGCore.Data;

public static class EquipmentDefs {
	public static ClubStats GetClubStats(Data.GolfClub g, int tier)
	{
		// Putters ignore the record's own stats and take the defaultPutter values.
		if (g.ClubType == Data.ClubType.Putter)
			return defaultPutter;

		return new ClubStats {
			power = g.Power,
			accuracy = g.Accuracy,
			focus = g.Focus,
			topSpin = g.TopSpin,
			backSpin = g.BackSpin,
			specialProperty = g.SpecialProperty,
			spValue = g.SpecialValue
		};
	}

	/// <summary>
	/// Copies the weapon record's fields directly; no preset such as defaultWeapon is consulted
	/// here.
	/// </summary>
	public static WeaponStats GetWeaponStats(Data.Weapon w, int tier)
	{
		return new WeaponStats
		{
			damage = w.Damage,
			health = w.Health,
			specialProperty = w.SpecialProperty,
			speed = w.Speed,
			spValue = w.SpValue
		};
	}
	/// <summary>
	/// Equipment specific constants
	/// </summary>
	public enum EquipmentProperties {
		/// <summary>
		/// Stat sets store these members as ints through the (int) casts below, so reordering them
		/// changes what stored values mean. By declaration order, HP_Bonus is 1 and SandFocus is 3.
		/// </summary>
		None,
		HP_Bonus,
		BallDamping,
		SandFocus
	}

	/// <summary>
	/// Each club kind has a prototype vector and a matching Inc vector; z is always 0, so only x
	/// and y carry values.
	/// </summary>
	static public Vector3 driverProto = new Vector3 ( 185f, 145f, 0f );
	static public Vector3 driverProtoInc = new Vector3 ( 190f, 45f, 0f );

	static public Vector3 woodProto = new Vector3 ( 165f, 135f, 0f );
	static public Vector3 woodProtoInc = new Vector3 ( 165f, 35f, 0f );

	static public Vector3 ironProto = new Vector3 ( 145f, 130f, 0f );
	static public Vector3 ironProtoInc = new Vector3 ( 145f, 40f, 0f );

	static public Vector3 ninjaIronProto = new Vector3(125f, 110f, 0);
	static public Vector3 ninjaIronProtoInc = new Vector3(175f, 40f, 0);

	static public Vector3 wedgeProto = new Vector3 ( 75f, 75f, 0f );
	static public Vector3 wedgeProtoInc = new Vector3 ( 30f, 30f, 0f );

	/// <summary>
	/// Each stat range is paired with a step. Accuracy spans 21 - 3 = 18, exactly 60 steps of 0.3.
	/// Top and back spin each span 15, or 30 steps of 0.5.
	/// </summary>
	static public float	accuracyMin              = 3f;
	static public float	accuracyMax              = 21f;
	static public float	accuracyInc              = 0.3f;
	static public float topSpinMin               = 5f;
	static public float topSpinMax               = 20f;
	static public float topSpinInc               = 0.5f;
	static public float backSpinMin              = 5f;
	static public float backSpinMax              = 20f;
	static public float backSpinInc              = 0.5f;

	static public float focusModMin              = -50f;
	static public float focusModMax              = 400f;

	static public float damageBase               = 100f;
	static public float healthBase               = 100f;

	//weapons
	static public float speedMin                 = 80f;
	static public float speedInc                 = 160f;

	//clubs standard
	static public ClubStats defaultDriver        = new ClubStats ( 0.05f , 0.65f , 0.7f , 0f , 0f , 0 , 0f );
	static public ClubStats defaultWood          = new ClubStats ( 0.05f , 0.45f , 0.6f , 0f , 0f , 0 , 0f );
	static public ClubStats defaultIron          = new ClubStats ( 0.05f , 0.85f , 0.8f , 0.1f , 0.3f , 0 , 0f );
	static public ClubStats defaultNinjaIron     = new ClubStats ( 0.05f, 0.55f , 0.3f , 0f , 0f , 0, 0f );
	static public ClubStats defaultWedge         = new ClubStats ( 0.05f, 0.45f , 0.7f , 0.3f , 0.3f , 0 , 0f );
	/// <summary>
	/// defaultPutter is the only preset whose first value is 1; GetClubStats returns it for every
	/// putter.
	/// </summary>
	static public ClubStats defaultPutter        = new ClubStats ( 1f   , 0.45f , 0.9f , 0.3f , 0.3f , 0 , 0f );

	//clubs cTier stats
	static public ClubStats cTierDriver          = new ClubStats ( 0.07f, 0.7f  , 0.5f , 0f , 0f , 0 , 0f );
	static public ClubStats cTierWood            = new ClubStats ( 0.08f, 0.5f  , 0.5f , 0f , 0.05f , 0 , 0f );
	static public ClubStats cTierIron            = new ClubStats ( 0.06f, 0.8f  , 0.8f , 0.1f , 0.3f , 0 , 0f );
	static public ClubStats cTierNinjaIron       = new ClubStats ( 0.12f, 0.45f , 0.3f , 0f , 0f , 0, 0f );
	static public ClubStats cTierWedge           = new ClubStats ( 0.15f, 0.65f , 0.75f, 0.3f , 0.5f , 0 , 0f );

	//clubs aTier stats
	static public ClubStats aTierDriver          = new ClubStats ( 0.35f, 0.15f , 0.5f , 0f , 0f , 0 , 0f );
	/// <summary>
	/// aTierWood is the only aTier set with a special property: SandFocus, stored as 3, with value
	/// 1.
	/// </summary>
	static public ClubStats aTierWood            = new ClubStats ( 0.25f, 0.65f , 0.5f , 0f , 0.05f , (int)EquipmentProperties.SandFocus , 1f );
	static public ClubStats aTierIron            = new ClubStats ( 0.55f, 0.65f , 0.8f , 0f , 0.2f , 0 , 0f);
	static public ClubStats aTierNinjaIron       = new ClubStats ( 0.35f, 0.25f , 0.3f , 0f , 0f , 0, 0f );
	static public ClubStats aTierWedge           = new ClubStats ( 0.15f, 0.75f , 0.75f, 0.3f , 0.5f , 0 , 0f );

	//clubs bTier stats
	static public ClubStats bTierDriver          = new ClubStats ( 0.25f, 0.65f , 0.7f , 0f , 0f , ( int ) EquipmentProperties.BallDamping , 0.5f );
	static public ClubStats bTierWood            = new ClubStats ( 0.4f , 0.25f , 0.5f , 0.6f , 0f , 0 , 0f );
	static public ClubStats bTierIron            = new ClubStats ( 0.12f, 0.9f  , 0.8f , 0.3f , 0.3f , 0 , 0f );
	/// <summary>
	/// Stores HP_Bonus as its int value 1, with 0.9 as the property value.
	/// </summary>
	static public ClubStats bTierNinjaIron       = new ClubStats ( 0.25f, 0.55f , 0.3f , 0f , 0f , (int)EquipmentProperties.HP_Bonus , 0.9f );
	static public ClubStats bTierWedge           = new ClubStats ( 0.25f, 0.85f , 0.6f , 0.3f , 0.5f , 0 , 0f );

	//weapons
	static public WeaponStats defaultWeapon      = new WeaponStats ( 0.04f , 0.04f , 0.25f, ( int ) EquipmentProperties.None , 0f );
}
