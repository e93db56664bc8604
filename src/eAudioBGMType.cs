/// <summary>
/// Battle result music by index in the music list (AudioBoxMgr.PlayBgm).
/// </summary>
public enum eAudioBGMType
{
    BattleVictory = 7,
    BattleLose = 8,
}
