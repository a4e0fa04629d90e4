/*
 * Serializable containers for an ad list response and its entries, each entry able to carry a
 * loaded texture.
 */
using System.Collections.Generic;
using UnityEngine;

/// 游戏广告响应数据结构
[System.Serializable]
public class GameAdResponse
{
    public bool result;
    public List<GameAdInfo> data;
}

/// 游戏广告单项数据结构
[System.Serializable]
public class GameAdInfo
{
    public string appId;
    public string title;
    public string image;
    public string link;
    public Texture2D imageTexture;
}
