/// <summary>
/// Names a level to load and whether it is built in. Two values are equal only when both fields
/// match. Comparing with null or with any other type gives false.
/// </summary>
public struct LevelLoading
{
	public bool BuiltIn;
	public string Name;

	public LevelLoading(string name, bool builtIn = true)
	{
		Name = name;
		BuiltIn = builtIn;
	}

	public static bool operator == (LevelLoading a, object b)
	{
		return a.Equals(b);
	}

	public static bool operator != (LevelLoading a, object b)
	{
		return !a.Equals(b);
	}

	public override bool Equals(object obj)
	{
		if (obj == null || obj.GetType() != typeof(LevelLoading))
		{
			return false;
		}
		var lvlLoad = (LevelLoading)obj;
		return BuiltIn == lvlLoad.BuiltIn && Name == lvlLoad.Name;
	}

	public override int GetHashCode()
	{
		return BuiltIn.GetHashCode() + Name.GetHashCode();
	}
}
