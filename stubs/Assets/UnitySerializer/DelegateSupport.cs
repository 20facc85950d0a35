// Stand-in for the UnitySerializer kit's DelegateSupport: registers which method types (of a class,
// returning a type) may be saved as delegates. The serializer stand-in (UnitySerializer) saves no
// delegates, so there is nothing to keep.
public static class DelegateSupport
{
	public static void RegisterFunctionType<TType, TReturns>()
	{
	}
}
