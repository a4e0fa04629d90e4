/*
 * Serializable cache record holding the request parameters, a timestamp and each ad with its image
 * stored as raw bytes.
 */
using System.Collections.Generic;
using UnityEngine;

/// 保存的游戏广告数据结构
[System.Serializable]
public class SavedGameAdsData
{
    public string savedBrand;
    public string savedLang;
    public string savedGameID;
    public int savedNum;
    public long timestamp;

    public List<SavedGameAdInfo> savedAds = new List<SavedGameAdInfo>();
}

[System.Serializable]
public class SavedGameAdInfo
{
    public string appId;
    public string title;
    public string image;
    public string link;
    public byte[] imageData;
}
