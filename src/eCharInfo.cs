/// <summary>
/// Side of the screen a dialogue speaker stands on (DialogueData.dialogueFrom).
/// </summary>
public enum eCharInfo
{
    eLeft = 0,
    eRight = 1,
}
