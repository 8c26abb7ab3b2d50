/*
 * Carries one advertisement's id, portal action, link and display window, as parsed from server
 * JSON. The JSON constructor maps action to advertisementPortal and url to advertisementURL,
 * defaulting missing numbers to -1 and the link to an empty string. No constructor here sets
 * advertisementPicture.
 */
using System;

using LitJson;

/// <summary>
/// 廣告資訊物件
/// </summary>
[System.Serializable]
public class AdvertisementInfoObject
{
    public int id;
    public int advertisementPortal;
    public string advertisementURL;
    public UnityEngine.Sprite advertisementPicture;
    /// <summary>
    /// Start and end times are kept as raw longs, with -1 when the JSON omits them.
    /// </summary>
    public long advertisementStartTime;
    public long advertisementEndTime;

    public AdvertisementInfoObject()
    {
    }

    public AdvertisementInfoObject(int id, int advertisementPoral, string advertisementURL, long advertisementStartTime, long advertisementEndTime)
    {
        init(id, advertisementPoral, advertisementURL, advertisementStartTime, advertisementEndTime);
    }

    public AdvertisementInfoObject(JsonData json)
    {
        init(LitJson.JsonToValue.Int(json, "id", -1),
            LitJson.JsonToValue.Int(json, "action", -1),
            LitJson.JsonToValue.String(json, "url", string.Empty),
            LitJson.JsonToValue.Long(json, "startTime", -1),
            LitJson.JsonToValue.Long(json, "endTime", -1));
    }

    private void init(int id, int advertisementPortal, string advertisementURL, long advertisementStartTime, long advertisementEndTime)
    {
        this.id = id;
        this.advertisementPortal = advertisementPortal;
        this.advertisementURL = advertisementURL;
        this.advertisementStartTime = advertisementStartTime;
        this.advertisementEndTime = advertisementEndTime;
    }

}
