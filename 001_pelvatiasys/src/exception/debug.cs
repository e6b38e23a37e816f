using System;
using System.Reflection;

namespace pelvatia.sys.exception
{
	public static class debug
	{
		/// <summary>
		/// Throws an exception whose message names the method that found the fault.
		/// </summary>
		public static void throwException(MethodBase method, string message)
		{
			throw new Exception(method.DeclaringType.FullName + "." + method.Name + ": " + message);
		}
	}
}
