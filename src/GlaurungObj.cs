/// <summary>
/// Glaurung; his final skill holds while glaurungFinal is set.
/// </summary>
public class GlaurungObj : CharObj
{
}
