using System;

/// <summary>
/// One line of a dialogue: who speaks (heroID; negative ids are NPCs), how the speaker enters,
/// where it stands, its face, the background and the text.
/// </summary>
[Serializable]
public class DialogueData
{
    public eDialogueType dialogueType;
    public int heroID;
    /// <summary>Side the speaker comes from.</summary>
    public eCharInfo dialogueFrom;
    /// <summary>Stand position, 1-based; 0 for none.</summary>
    public int dialogueTo;
    public eInOutType dialogueInOut;
    public bool bFlip;
    /// <summary>Extra turn of the speaker around the vertical axis, in degrees.</summary>
    public float fAngle;
    public int emotion;
    /// <summary>Background picture number under Texture/DialogueBg; 0 keeps none.</summary>
    public int dialogueBg;
    public int dialogueDescID;
    /// <summary>Text used when dialogueDescID gives no text.</summary>
    public string dialogueDesc = string.Empty;
    /// <summary>Voice clip under Sound/DialogueSound; empty for none.</summary>
    public string charSound = string.Empty;
}
