/// <summary>
/// pId values for BuffCollectManager.GiveBuff that say how a buff is shared. exceptNotShare is a
/// buff owned by no removable source: GiveBuff's default pId (-2), which no DelBuff(pId) asks for.
/// </summary>
public static class eShareFlagsState
{
    public const int exceptNotShare = -2;
}
