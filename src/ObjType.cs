/// <summary>
/// Which motion set of GameManager.s_CharAniNames to show an object with when it stands still:
/// monsters, like characters, stand in the idle motion ("i", index 0).
/// </summary>
public enum ObjType
{
    monster = 0,
}
