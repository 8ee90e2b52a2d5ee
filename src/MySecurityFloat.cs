/*
 * Holds a float next to a copy multiplied by a per-instance seed, and compares values with a 0.01
 * tolerance. Only the plain copy is read back; the setter rewrites both copies together.
 */
using UnityEngine;

[System.Serializable]
public class MySecurityFloat
{
    private FloatVector2 _vals;
    private float _mulSeed;
    private float _devSeed;

    public MySecurityFloat(float value)
    {
        // The seed from ran.Next(1, 500) is scaled by 0.001. For example, 250 gives a multiplier
        // of 0.25, so a value of 8 is stored as (8, 2).
        float seed = GameManager.Instance.ran.Next(1, 500);
        _mulSeed = seed * 0.001f;
        _devSeed = 1f / _mulSeed;
        _vals = new FloatVector2(value, value * _mulSeed);
    }

    public float Value{
        get{
            return _vals.x;
        }
        set{
            _vals = new FloatVector2(value, value * _mulSeed);
        }
    }

    public override bool Equals(object obj)
    {
        return base.Equals(obj);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    /// <summary>
    /// Equality means the values differ by less than 0.01; for example, 3.005 == 3 is true.
    /// </summary>
    public static bool operator == (MySecurityFloat a, float b)
    {
        float devF = a.Value - b;
        if (devF < 0.01f && devF > -0.01f) {
            return true;
        }
        return false;
    }

    public static bool operator !=(MySecurityFloat a, float b)
    {
        float devF = a.Value - b;
        if (devF > 0.01f || devF < -0.01f) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// A null operand on either side is compared as 0.
    /// </summary>
    public static bool operator >(MySecurityFloat a, MySecurityFloat b)
    {
        if ((object)a == null) {
            a = new MySecurityFloat(0f);
        }

        if ((object)b == null) {
            b = new MySecurityFloat(0f);
        }

        float devF = a.Value - b.Value;
        if (devF > 0.01f) {
            return true;
        }
        return false;
    }

    public static bool operator <(MySecurityFloat a, MySecurityFloat b)
    {
        // True only when b exceeds a by more than 0.01, so values within the tolerance count as
        // neither less nor greater.
        float devF = b.Value - a.Value;
        if (devF > 0.01f) {
            return true;
        }
        return false;
    }

    
}
