/// <summary>
/// A pair of floats; MySecurityFloat keeps its value in x and the scrambled copy in y.
/// </summary>
[System.Serializable]
public struct FloatVector2
{
    public float x;
    public float y;

    public FloatVector2(float x_, float y_)
    {
        x = x_;
        y = y_;
    }
}
