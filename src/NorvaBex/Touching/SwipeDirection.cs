namespace NorvaBex.Touching {
/// <summary>
/// The direction of the touch offset since touch-down; Released when nothing touches.
/// </summary>
public enum SwipeDirection
{
	Released,
	Horizontal,
	Vertical,
	Oblique
}

}
