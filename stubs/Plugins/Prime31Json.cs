// Stands in for the Prime31 plug-ins' JSON pieces (Prime31.Json, JsonArray, JsonObject) and their error type (Prime31.P31Error).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Prime31
{
	public class JsonObject : Dictionary<string, object>
	{
	}

	public class JsonArray : List<object>
	{
	}

	public class P31Error
	{
		public string message;

		public P31Error(string message)
		{
			this.message = message;
		}

		public override string ToString()
		{
			return message;
		}
	}

	public static class Json
	{
		// a JSON object (its dictionary) into a T, key by key onto T's public fields
		public static T decodeObject<T>(object jsonObject) where T : new()
		{
			if (jsonObject is T)
			{
				return (T)jsonObject;
			}

			IDictionary dict = jsonObject as IDictionary;
			if (dict == null)
			{
				return default(T);
			}

			object result = new T();
			foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (dict.Contains(field.Name) && dict[field.Name] != null)
				{
					field.SetValue(result, Convert.ChangeType(dict[field.Name], field.FieldType));
				}
			}
			return (T)result;
		}
	}
}
