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
		// a JSON object (its text or its dictionary) into a T, key by key onto T's public fields and properties
		public static T decodeObject<T>(object jsonObject) where T : new()
		{
			if (jsonObject is T)
			{
				return (T)jsonObject;
			}

			IDictionary dict = (jsonObject is string ? MiniJSON.Json.Deserialize((string)jsonObject) : jsonObject) as IDictionary;
			if (dict == null)
			{
				return default(T);
			}

			object result = new T();
			foreach (MemberInfo member in typeof(T).GetMembers(BindingFlags.Public | BindingFlags.Instance))
			{
				if (!dict.Contains(member.Name) || dict[member.Name] == null)
				{
					continue;
				}

				FieldInfo field = member as FieldInfo;
				PropertyInfo property = member as PropertyInfo;
				if (field != null)
				{
					field.SetValue(result, Convert.ChangeType(dict[member.Name], field.FieldType));
				}
				else if (property != null && property.CanWrite)
				{
					property.SetValue(result, Convert.ChangeType(dict[member.Name], property.PropertyType));
				}
			}
			return (T)result;
		}
	}
}
