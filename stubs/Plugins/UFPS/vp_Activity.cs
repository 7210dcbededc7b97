// Stand-in for the UFPS plug-in's vp_Activity: a player activity (running, dead, ...) that is on or off.
public class vp_Activity
{
	public bool Active;
}
