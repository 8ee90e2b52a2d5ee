/// <summary>
/// A pair of ints: grid indices (x, y) of a map tile, reward (type, count) pairs, and the value
/// pair MySecurityInt keeps. Compared by value, so it works as a dictionary key and with IndexOf.
/// </summary>
[System.Serializable]
public struct IntVector2
{
    public int x;
    public int y;

    public IntVector2(int x_, int y_)
    {
        x = x_;
        y = y_;
    }

    public static bool operator ==(IntVector2 a, IntVector2 b)
    {
        return a.x == b.x && a.y == b.y;
    }

    public static bool operator !=(IntVector2 a, IntVector2 b)
    {
        return a.x != b.x || a.y != b.y;
    }

    public override bool Equals(object obj)
    {
        return obj is IntVector2 && this == (IntVector2)obj;
    }

    public override int GetHashCode()
    {
        return (x * 397) ^ y;
    }

    public override string ToString()
    {
        return "(" + x + ", " + y + ")";
    }
}
