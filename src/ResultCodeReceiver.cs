/// <summary>
/// Mutable result code shared by one request; -1 means no reply yet.
/// </summary>
public class ResultCodeReceiver
{
	public int errorCode = -1;
}
