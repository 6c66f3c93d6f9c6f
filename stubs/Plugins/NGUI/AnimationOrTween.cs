// Replacement of the UI toolkit's play-direction and disable-condition enums (outside code).
namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Forward = 1
	}

	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1
	}
}
