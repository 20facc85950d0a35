// Stand-in for the UnitySerializer kit's DelegateSupport: registers which method types (of a class,
// returning a type) may be saved as delegates.
using System;
using System.Collections.Generic;

public static class DelegateSupport
{
	static readonly HashSet<Type> s_functionTypes = new HashSet<Type>();

	public static void RegisterFunctionType<TType, TReturns>()
	{
		s_functionTypes.Add(typeof(Func<TType, TReturns>));
	}
}
