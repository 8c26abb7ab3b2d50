/// <summary>
/// Two values kept together. Both are plain fields, so a pair in a list can be changed in place
/// (sortedList[i].second++).
/// </summary>
[System.Serializable]
public class Pair<T1, T2>
{
	public T1 first;
	public T2 second;

	public Pair()
	{
	}

	public Pair(T1 first, T2 second)
	{
		this.first = first;
		this.second = second;
	}

	public override string ToString()
	{
		return "(" + first + ", " + second + ")";
	}
}
