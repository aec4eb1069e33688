/*
 * Turns an object's public fields into a JSON string with snake_case keys, storing each nested
 * object as the JSON string from a recursive call.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;

public static class MiniJSONSerializer
{
	public static string SerializeObject(object obj) {
		
		var serializer = new Dictionary<string, object>();

		var objectType = obj.GetType();
		foreach(FieldInfo field in objectType.GetFields().Where(f => f.IsPublic)) {
			
			var type = field.FieldType;
			// Strings, primitives, decimals and nulls are stored as they are; nulls must land
			// here, since recursing would call GetType on null.
			if(type == typeof(string) || type.IsPrimitive || type == typeof(decimal) || field.GetValue(obj) == null) {
				serializer.Add(ProcessFieldName(field.Name), field.GetValue(obj));
			}
			else
				serializer.Add(ProcessFieldName(field.Name), SerializeObject(field.GetValue(obj)));
		}

		return MiniJSON.Json.Serialize(serializer);
	}

	private static string ProcessFieldName(string name) {
		
		string str = string.Empty;
		foreach(char letter in name) {

			if(char.IsUpper(letter))
				str += "_";
			str += letter;
		}

		// Each capital letter gets an underscore before it and the result is lowercased, so
		// "MaxHealth" becomes "_max_health".
		return str.ToLower();
	}
}
