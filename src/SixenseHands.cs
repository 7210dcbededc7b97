	/// <summary>
	/// Hand identifiers: UNKNOWN is 0, LEFT is 1, RIGHT is 2.
	/// </summary>
	public enum SixenseHands
	{
		UNKNOWN = 0x00,
		LEFT    = 0x01,
		RIGHT   = 0x02
	}
