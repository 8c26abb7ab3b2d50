/// <summary>
/// Where in the tribe's evolution-item productions a kind of production starts. The five soul
/// items are produced from SoulHotSpring on.
/// </summary>
public enum EvoItemKind
{
	SoulHotSpring = 0
}
