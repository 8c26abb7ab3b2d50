/*
 * The base for nation ranking rows. It holds the standing and the country and reads them from JSON
 * through the virtual fillinData, which subclasses extend.
 */
using System;
using LitJson;

public class NationRankingInfoObjectBase : IConvertFromJson
{
    public int standingsPoint;
    public int country;

    public NationRankingInfoObjectBase()
    {
    }

    public NationRankingInfoObjectBase(int standingsPoint, int country)
    {
        init(standingsPoint, country);
    }

    public NationRankingInfoObjectBase(JsonData json)
    {
        fillinData(json);
    }

    public virtual void fillinData(JsonData json)
    {
        init(JsonToValue.Int(json, "standingsPoint", -1), JsonToValue.Int(json, "country", -1));
    }

    private void init(int standingsPoint, int country)
    {
        this.standingsPoint = standingsPoint;
        this.country = country;
    }

    /// <summary>
    /// The default row shows two empty scores; subclasses override this to supply their own.
    /// </summary>
    public virtual Pair<string, string> scores()
    {
        return new Pair<string, string>(String.Empty, String.Empty);
    }
}
