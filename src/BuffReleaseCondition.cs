/// <summary>
/// pId values for BuffCollectManager.GiveDeBuff that say what takes a debuff off early. None: only
/// its timer ends it; GiveDeBuff's default pId (-2), which no DelDeBuff(pId) asks for.
/// </summary>
public static class BuffReleaseCondition
{
    public const int None = -2;
}
