// Stand-in for the Sixense plug-in's SixenseButtons: the controller buttons the game and the hand controller read.
[System.Flags]
public enum SixenseButtons
{
	TRIGGER = 1,
	START = 2
}
