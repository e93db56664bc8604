using System;
using System.Collections.Generic;

/// <summary>
/// One dialogue: its lines in the order they are shown.
/// </summary>
[Serializable]
public class DialogueElement
{
    public List<DialogueData> dialogueDataList = new List<DialogueData>();
}
