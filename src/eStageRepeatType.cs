/// <summary>
/// Repeat limits: Once is -1, Infinite is 0 and the zero default, and then counts one to five.
/// </summary>
public enum eStageRepeatType
{
    Once = -1,
    Infinite = 0,
    RepeatOne = 1,
    RepeatTwo = 2,
    RepeatThree = 3,
    RepeatFour = 4,
    RepeatFive = 5,
}
