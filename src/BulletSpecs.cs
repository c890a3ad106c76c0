/*
 * Holds a bullet's speed and damage, and each setter returns the same object so calls can chain.
 */
using UnityEngine;

public class BulletSpecs
{
    public float speed;
    public BulletSpecs setSpeed(float speed)
    {
        this.speed = speed;
        return this;
    }
    public BulletSpecs setDamage(int damage)
    {
        this.damage = damage;
        return this;
    }
    /// <summary>
    /// Damage stays 1 unless setDamage is called.
    /// </summary>
    public int damage = 1;
}
