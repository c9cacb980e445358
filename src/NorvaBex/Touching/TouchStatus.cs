namespace NorvaBex.Touching {
/// <summary>
/// The state of the touch in the current frame, as TouchCenter reads it.
/// </summary>
public enum TouchStatus
{
	Untouched,
	Start,
	Moved,
	Stationary,
	End
}

}
