/*
 * Holds one ability's definition, built either from explicit values or from a JSON object, and can
 * write it back to JSON. Both filling constructors go through init, which also loads the icon
 * sprite and resets parameters. The parameterless constructor skips init, leaving icon and
 * parameters null and the numbers at 0.
 */
using System;
using System.Collections.Generic;

using LitJson;

/// <summary>
/// 能力資訊物件
/// </summary>
[System.Serializable]
public class AbilityInfoObject
{
    public AbilityInfoObject()
    {
    }

    /// <summary>
    /// 能力資訊物件
    /// </summary>
    /// <param name="id"></param>
    /// <param name="category">條件:BIG_PIC , TXT, STACK, PLUS , SPEED , REDUCE , OR , LESS , MORE , COIN , SP , THREATEN , GATHER </param>
    /// <param name="cost">需求靈魂之石</param>
    /// <param name="isBuff">增益:True </param>
    /// <param name="buffId">生效在建築物:nomal, 所有人: all</param>
    public AbilityInfoObject(int id, string category, string abilityIcon, int componentID, int cost, bool isBuff, string buffId, string discoverBuffId)
    {
        init(id, category, abilityIcon, componentID, cost, isBuff, buffId, discoverBuffId);
    }

    public AbilityInfoObject(JsonData json)
    {
        // Missing keys fall back to -1 for numbers, an empty string for text and false for isBuff.
        init(LitJson.JsonToValue.Int(json, "id", -1),
            LitJson.JsonToValue.String(json, "category", string.Empty),
            LitJson.JsonToValue.String(json, "abilityIcon", string.Empty),
            LitJson.JsonToValue.Int(json, "componentID", -1),
            LitJson.JsonToValue.Int(json, "cost", -1),
            LitJson.JsonToValue.Bool(json, "isBuff", false),
            LitJson.JsonToValue.String(json, "buffId", string.Empty),
            LitJson.JsonToValue.String(json, "discoverBuffId", string.Empty));
    }

    public int id
    {
        get;
        private set;
    }

    public string category
    {
        get;
        private set;
    }

    public string abilityIcon
    {
        get;
        private set;
    }

    /// <summary>
    /// Loaded from Resources in init, and null when no sprite exists at that path, since
    /// Resources.Load returns null for a missing asset.
    /// </summary>
    public UnityEngine.Sprite icon
    {
        get;
        private set;
    }

    public int componentID
    {
        get;
        private set;
    }

    public int cost
    {
        get;
        private set;
    }

    /// <summary>
    /// 參數
    /// </summary>
    public float[] parameters
    {
        get;
        private set;
    }

    /// <summary>
    /// 增益:True
    /// </summary>
    public bool isBuff 
    {
        get;
        private set;
    }

    /// <summary>
    /// 生效在建築物:nomal, 所有人: all
    /// </summary>
    public string buffId
    {
        get;
        private set;
    }

    public string discoverBuffId
    {
        get;
        private set;
    }

    private void init(int id, string category, string abilityIcon, int componentID, int cost, bool isBuff, string buffId, string discoverBuffId)
    {
        this.id = id;
        this.category = category;
        this.abilityIcon = abilityIcon;
        // Looks up the sprite named by abilityIcon inside the Ability/Icons folder under a
        // Resources directory.
        this.icon = UnityEngine.Resources.Load<UnityEngine.Sprite>("Ability/Icons/" + abilityIcon);
        this.componentID = componentID;
        this.cost = cost;
        this.isBuff = isBuff;
        this.buffId = buffId;
        this.discoverBuffId = discoverBuffId;
        // Always three entries set to -1; no constructor or JSON key here fills them.
        parameters = new float[3];
        parameters[0] = -1;
        parameters[1] = -1;
        parameters[2] = -1;
    }


    /// <summary>
    /// Writes only the eight constructor fields and leaves out icon and parameters. Parsing the
    /// output with the JSON constructor rebuilds the same ability, with the icon reloaded and the
    /// parameters reset to -1.
    /// </summary>
    public string ToJsonString()
    {
        return LitJson.JsonMapper.ToJson(new Dictionary<string, object>() 
        {
            { "id", id }, 
            { "category", category } , 
            { "abilityIcon", abilityIcon },
            { "componentID", componentID }, 
            { "cost", cost },
            { "isBuff", isBuff },
            { "buffId", buffId },
            { "discoverBuffId", discoverBuffId }
        });
    }

}
