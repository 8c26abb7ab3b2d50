/// <summary>
/// Describes a formula: an ID, a product item, ingredient IDs, a resource type and a cost. Both
/// filling constructors go through init, the only writer given the private setters; the
/// parameterless one leaves product and ingredientsId null.
/// </summary>
[System.Serializable]
public class FormulaInfoObject
{
    public FormulaInfoObject()
    {
    }

    public FormulaInfoObject(int formulaId, ItemInfoObject product, int[] ingredientsId, int resourceType, int cost)
    {
        init(formulaId, product, ingredientsId, resourceType, cost);
    }

    public FormulaInfoObject(LitJson.JsonData json)
    {
        // Without "itemId1" the product is an empty ItemInfoObject, not null, and "amount1" is not
        // read.
        var i = new ItemInfoObject();
        if (((System.Collections.IDictionary)json).Contains("itemId1"))
            i = new ItemInfoObject(LitJson.JsonToValue.Int(json, "itemId1", -1), LitJson.JsonToValue.Int(json, "amount1", -1), 1f);
        // Null fallback: ingredientsId is null when "ingredients" is absent.
        var ints = LitJson.JsonToValue.IntArray(json, "ingredients", null);
        init(LitJson.JsonToValue.Int(json, "id", -1), i, ints, LitJson.JsonToValue.Int(json, "resourceType", -1), LitJson.JsonToValue.Int(json, "cost", -1));
    }

    public int formulaId { get; private set; }

    public ItemInfoObject product { get; private set; }

    public int[] ingredientsId { get; private set; }

    public int resourceType { get; private set; }

    public int cost { get; private set; }

    private void init(int formulaId, ItemInfoObject product, int[] ingredientsId, int resourceType, int cost)
    {
        this.formulaId = formulaId;
        this.product = product;
        this.ingredientsId = ingredientsId;
        this.resourceType = resourceType;
        this.cost = cost;
    }
}
