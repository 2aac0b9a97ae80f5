class SBJsonWriter
{
	// JSON text of a dictionary (its values written the same way) or of a string; anything else by its description
	public string stringWithObject(object value)
	{
		if (value is NSDictionary<object>)
		{
			var pairs = new System.Collections.Generic.List<string>();
			// Keys are cast to string, so a key of another type throws.
			foreach (string key in (NSDictionary<object>)value)
				pairs.Add(stringWithObject(key) + ":" + stringWithObject(((NSDictionary<object>)value).objectForKey(key)));
			return "{" + string.Join(",", pairs) + "}";
		}
		if (value is string)
			return System.Text.Json.JsonSerializer.Serialize((string)value);
		// A null value becomes the JSON literal null. Any other value must be an NSObject, or the
		// cast throws.
		return value == null ? "null" : ((NSObject)value).description();
	}
}
