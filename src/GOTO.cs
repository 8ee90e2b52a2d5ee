/// <summary>
/// Lobby popups that report a finished visit to another screen, given as the frames
/// LobbyManager.PopupMessage shows them for (its usual 45).
/// </summary>
public static class GOTO
{
    public const int ATTENDANCE = 45;
}
