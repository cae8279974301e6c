/// <summary>
/// Lists six screen positions: centre, left or right, at top or bottom.
/// </summary>
public enum GameCirclePopupLocation
{
	BOTTOM_CENTER,
	BOTTOM_LEFT,
	BOTTOM_RIGHT,
	TOP_CENTER,
	TOP_LEFT,
	TOP_RIGHT
}
