/// <summary>
/// An order a battle unit passes on with its attack (a damage, heal, knock ... command). The PvP
/// buff system's BuffStaticInfoObject.Order is one; attack controllers keep them untyped so
/// either battle can fill their lists.
/// </summary>
public interface IBattleOrder
{
	string[] getCategories();
	bool hasCategory(string category);
}
