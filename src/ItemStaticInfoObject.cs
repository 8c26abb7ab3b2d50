/*
 * Holds a static item definition: id, type, level and a float parameter, filled from arguments or
 * from a JSON entry. The setters are private, so the values are fixed once a constructor has run.
 */
using System;
using LitJson;

[Serializable]
public class ItemStaticInfoObject
{
    public int id { get; private set; }
    public int type { get; private set; }
    public int level { get; private set; }
    public float parameter { get; private set; }

    public ItemStaticInfoObject()
    {
    }

    public ItemStaticInfoObject(int id, int type, int level, float parameter)
    {
        init(id, type, level, parameter);
    }

    public ItemStaticInfoObject(JsonData json)
    {
        // The JSON keys differ from the property names: "lv" feeds level and "num" feeds
        // parameter, with -1 for any missing key.
        init(JsonToValue.Int(json, "id", -1), JsonToValue.Int(json, "type", -1), JsonToValue.Int(json, "lv", -1), JsonToValue.Float(json, "num", -1));
    }

    private void init(int id, int type, int level, float parameter)
    {
        this.id = id;
        this.type = type;
        this.level = level;
        this.parameter = parameter;
    }
}
