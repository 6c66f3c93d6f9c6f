/// <summary>
/// The main direction of a gesture's total movement.
/// </summary>
public enum GestureMajorDirection
{
	None,
	Up,
	Down,
	Left,
	Right
}
