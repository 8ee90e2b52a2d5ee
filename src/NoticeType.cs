/// <summary>
/// The uiType of a chat server notice: Normal is the standing notice line (the example client
/// sends its notice as 1); any other type is an emergency notice shown for continueSec.
/// </summary>
public enum NoticeType
{
    Normal = 1,
}
