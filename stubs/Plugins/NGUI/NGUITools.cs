// Replacement of the UI toolkit's helper class (outside code): the volume of the UI's own sounds.
// Engine.Reset() sets it back to 1.
public static class NGUITools
{
	public static float soundVolume = 1.0f;

	static NGUITools()
	{
		UnityEngine.Engine.Resetting += () => soundVolume = 1.0f;
	}
}
