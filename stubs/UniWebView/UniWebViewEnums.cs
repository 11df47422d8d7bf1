// Enums of the UniWebView web view, moved here from the game with its stand-in (UniWebView.cs).
public enum UniWebViewOrientation
{
	Portrait,
	LandScape
}

/// <summary>
/// None is zero, so a default value means no transition edge.
/// </summary>
public enum UniWebViewTransitionEdge
{
	None,
	Top,
	Left,
	Bottom,
	Right
}
