/// <summary>
/// Returns null for a null dictionary or null key, with no lookup tried.
/// </summary>
public static class NSDictionary_Extentions {
	public static T objectForKey<T>(this NSDictionary<T> dict, string key) where T : class {
		if(dict == null || key == null) return null;
		return dict.__objectForKey(key);
	}
}
