/// <summary>
/// Sets a buff level from a skill, exposes the level and a group number, and checks whether crowd
/// control applies.
/// </summary>
public interface iCheckEffectLv
{
    void SetBuffLv(ProtoSkill skillInfo, float lvVal);
    float EffectLv { get; }
    bool CheckCrowdControlApply();
    int GroupNum { get; }
}
