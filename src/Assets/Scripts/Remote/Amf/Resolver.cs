namespace Amf
{
	public static class Resolver
	{
		// The value under key in an object or in the associative part of an array; null when absent.
		public static object Resolve(object data, string key)
		{
			// Wrappers are unwrapped first, nested ones too; dense array items are never searched.
			if (data is Amf3Wrapper)
			{
				return Resolve(((Amf3Wrapper)data).Content, key);
			}
			if (data is Amf3Object)
			{
				return ((Amf3Object)data)[key];
			}
			object value;
			if (data is Amf3Array && ((Amf3Array)data).AssociativeArray.TryGetValue(key, out value))
			{
				return value;
			}
			return null;
		}
	}
}
