using System;

namespace Core.Debugging
{
	/// <summary>
	/// Debug settings: given the enum whose values name the systems that log; no logging is
	/// filtered by system, so nothing keeps them.
	/// </summary>
	public static class Debugger
	{
		public static void Init(Type systemsEnum, object settings)
		{
		}
	}
}
