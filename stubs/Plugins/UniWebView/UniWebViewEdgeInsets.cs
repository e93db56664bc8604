// Stand-in for UniWebView 2's UniWebViewEdgeInsets (global namespace).

/// <summary>
/// Margins of a web view from the screen edges, in screen pixels.
/// </summary>
public class UniWebViewEdgeInsets
{
	public int top;
	public int left;
	public int bottom;
	public int right;

	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
	{
		top = aTop;
		left = aLeft;
		bottom = aBottom;
		right = aRight;
	}

	public override string ToString()
	{
		return "[UniWebViewEdgeInsets: top=" + top + " left=" + left + " bottom=" + bottom + " right=" + right + "]";
	}
}
