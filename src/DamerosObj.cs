/// <summary>
/// Dameros; other final-skill listeners treat his handlers specially (they run first).
/// </summary>
public class DamerosObj : CharObj
{
}
