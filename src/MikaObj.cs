/// <summary>
/// Mika.
/// </summary>
public class MikaObj : CharObj
{
}
