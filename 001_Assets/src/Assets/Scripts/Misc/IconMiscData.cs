/*
 * Plain value structs that carry a club's or a weapon's stats. Their constructors take every field
 * positionally, and LevelInfo fills them from catalog values plus level bonuses.
 */
using UnityEngine;

public struct ClubStats
{
    public float power;
    public float accuracy;
    public float focus;
    public float topSpin;
    public float backSpin;
    public int specialProperty;
    public float spValue;

    public ClubStats(float p, float a, float f, float t, float b, int sp, float v)
    {
        power = p;
        accuracy = a;
        focus = f;
        topSpin = t;
        backSpin = b;
        specialProperty = sp;
        spValue = v;
    }
}

public struct WeaponStats
{
    public float damage;
    public float health;
    public float speed;
    public int specialProperty;
    public float spValue;

    public WeaponStats(float d, float h, float s, int sp, float v)
    {
        damage = d;
        health = h;
        speed = s;
        specialProperty = sp;
        spValue = v;
    }
}
