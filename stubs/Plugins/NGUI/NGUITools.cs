// Replacement of the UI toolkit's helper class (outside code): the volume of the UI's own sounds.
public static class NGUITools
{
	public static float soundVolume = 1.0f;
}
