/// <summary>
/// Flags, so masks combine with |. None and Uncertain (touch begun, not yet decided) stay below
/// every real gesture, which GesturesManager relies on when it compares with &lt;= Uncertain.
/// </summary>
[System.Flags]
public enum GestureType
{
	None = 0,
	Uncertain = 1,
	Press = 2,
	Tap = 4,
	Swipe = 8,
	Drag = 16,
	DragEnded = 32
}
