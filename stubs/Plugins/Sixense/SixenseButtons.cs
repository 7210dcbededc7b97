// Stand-in for the Sixense plug-in's SixenseButtons: the controller buttons the game reads.
[System.Flags]
public enum SixenseButtons
{
	TRIGGER = 1
}
