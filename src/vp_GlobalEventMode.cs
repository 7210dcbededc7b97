/// <summary>
/// Two modes, for either not requiring or requiring a listener.
/// </summary>
public enum vp_GlobalEventMode
{
	DONT_REQUIRE_LISTENER,
	REQUIRE_LISTENER
}
