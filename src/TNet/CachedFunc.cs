/*
 * Groups a byte id with an object and a reflected MethodInfo.
 */
using System.Reflection;

namespace TNet
{
public struct CachedFunc
{
	public byte id;
	public object obj;
	public MethodInfo func;
}
}
