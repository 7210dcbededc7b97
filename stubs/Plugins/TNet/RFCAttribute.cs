// Stand-in for TNet's RFC attribute: marks a method a TNObject can be asked to call by id.
using System;

namespace TNet
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class RFCAttribute : Attribute
	{
		public int id;
		public RFCAttribute(int rid) { id = rid; }
	}
}
