/// <summary>
/// The ten steps of the opening tutorial, as tutorial bits (EpicTales.IsTutorial).
/// </summary>
public static class eTutorial
{
    public const int Step0_E = 0;
    public const int Step1_E = 1;
    public const int Step2_E = 2;
    public const int Step3_E = 3;
    public const int Step4_E = 4;
    public const int Step5_E = 5;
    public const int Step6_E = 6;
    public const int Step7_E = 7;
    public const int Step8_E = 8;
    public const int Step9_E = 9;
}
