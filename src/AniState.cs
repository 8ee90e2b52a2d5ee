/// <summary>
/// Frame index into a motion's names in GameManager.s_CharAniNames[motion][id]; IDLE is the
/// motion's first frame.
/// </summary>
public enum AniState
{
    IDLE = 0,
}
