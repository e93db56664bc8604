/// <summary>
/// Progress points named by act and stage. None is 0, and the values 1 to 20 rise in the same order
/// as act and then stage, so a larger value names a later point.
/// </summary>
public enum eSystemOpenType
{
    None = 0,
    Act1Stage3 = 1,
    Act1Stage4 = 2,
    Act1Stage5 = 3,
    Act1Stage6 = 4,
    Act1Stage9 = 5,
    Act1Stage11 = 6,
    Act1Stage12 = 7,
    Act2Stage1 = 8,
    Act2Stage3 = 9,
    Act2Stage12 = 10,
    Act3Stage6 = 11,
    Act3Stage9 = 12,
    Act3Stage12 = 13,
    Act4Stage3 = 14,
    Act4Stage12 = 15,
    Act5Stage12 = 16,
    Act6Stage6 = 17,
    Act7Stage6 = 18,
    Act7Stage12 = 19,
    Act11Stage12 = 20,
}
