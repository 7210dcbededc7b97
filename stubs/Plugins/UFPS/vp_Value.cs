// Stand-in for the UFPS plug-in's vp_Value: a player value read with Get and written with Set.
public class vp_Value<T>
{
	T value;

	public T Get() { return value; }
	public void Set(T value) { this.value = value; }
}
