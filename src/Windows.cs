/// <summary>
/// Game windows; each value indexes GUIManager.windows, so order matters.
/// </summary>
public enum Windows
{
    SendError,
    ConcursSendRecord,
    CheckWeb,
    ConfirmSignUp,
    Loading
}
