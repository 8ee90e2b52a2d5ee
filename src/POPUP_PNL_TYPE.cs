/// <summary>
/// Kinds of lobby popup message, each given as the frames LobbyManager.PopupMessage shows it for.
/// ALARM is a plain notice, shown for PopupMessage's usual 45 frames.
/// </summary>
public enum POPUP_PNL_TYPE
{
    ALARM = 45,
}
