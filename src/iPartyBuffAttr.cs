/// <summary>
/// Party buff check that returns a bool and may rewrite effectStatus through its ref parameter.
/// </summary>
public interface iPartyBuffAttr
{
    bool CompareAfterApply(ProtoSkill skill, CharObj attachedChar, ref float effectStatus);
    bool isPartyBuff { get; }
}
