/*
 * Stores the list that maps each FMOD event enum value to an FMOD EventReference and looks entries
 * up by enum value or by list position. Lookup by enum value fills a dictionary from the list the
 * first time it is needed, then consults it and falls back to a linear scan of the list when the
 * key is absent. RearrangeAllFmodData sorts the list into enum order and CreateAllFmodData appends
 * an entry for each non-Null enum value not yet present.
 */
using System;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;

[System.Serializable]
public class FMODData
{

    public FMOD_EVENTS type;
    public EventReference eventReference;

}

[CreateAssetMenu(menuName = "ScriptableObjects/FmodDataManager")]
public class FmodDataManager : ScriptableObject
{
    [SerializeField]
    private List<FMODData> FMODDatas = new List<FMODData>();
    Dictionary<FMOD_EVENTS, FMODData> reinforceDataMap = new Dictionary<FMOD_EVENTS, FMODData>();
    private bool isInitializeReinforceDataMap;

    /// <summary>
    /// The flag makes this run once per instance, so entries added to FMODDatas afterwards are not
    /// in the dictionary, which the caller covers with its list scan. For a repeated type the first
    /// entry wins and each later one logs an error.
    /// </summary>
    private void InitializeReinforceDataMap()
    {
        if (isInitializeReinforceDataMap) return;
        isInitializeReinforceDataMap = true;
        reinforceDataMap.Clear();
        foreach (var reinforceData in this.FMODDatas)
        {
            if (reinforceDataMap.ContainsKey(reinforceData.type))
            {
                Debug.LogError("ReinforceDataMap has same key : " + (reinforceData.type).ToString());
            }
            else
            {
                reinforceDataMap.Add(reinforceData.type, reinforceData);
            }
        }
    }
    public FMODData GetBaseReinforceData(FMOD_EVENTS _type)
    {
        InitializeReinforceDataMap();
        if (this.reinforceDataMap.TryGetValue(_type, out var data)) return data;
        for (int i = 0; i < FMODDatas.Count; i++)
        {
            if (FMODDatas[i].type == _type) return FMODDatas[i];
        }
        return null;
    }
    /// <summary>
    /// Indexes by list position, not by enum value, so the result depends on the current order, for
    /// example after RearrangeAllFmodData; out-of-range ids, negatives included, return null.
    /// </summary>
    public FMODData GetBaseReinforceData(int _id)
    {
        if (_id < FMODDatas.Count && _id >= 0) return FMODDatas[_id];
        return null;
    }
    public FMODData[] GetBaseReinforceDatas()
    {
        return FMODDatas.ToArray();
    }
    public void RearrangeAllFmodData()
    {
        int lastIndex = 0;
        foreach (FMOD_EVENTS level in System.Enum.GetValues(typeof(FMOD_EVENTS)))
        {
            for (int i = lastIndex; i < FMODDatas.Count; i++)
            {
                if (FMODDatas[i].type == level)
                {
                    FMODData tt = FMODDatas[lastIndex];
                    FMODDatas[lastIndex] = FMODDatas[i];
                    FMODDatas[i] = tt;
                    lastIndex++;
                    break;
                }
            }
        }
        SaveAsset();
    }
    public void CreateAllFmodData()
    {
        foreach (FMOD_EVENTS level in System.Enum.GetValues(typeof(FMOD_EVENTS)))
        {
            if(level == FMOD_EVENTS.Null) continue;
            bool have = false;
            for (int i = 0; i < FMODDatas.Count; i++)
            {
                if (FMODDatas[i].type == level)
                {
                    have = true;
                    break;
                }
            }
            if (!have)
            {
                FMODData aaa = new FMODData();
                aaa.type = level;
                FMODDatas.Add(aaa);
            }
        }
        SaveAsset();
    }
    #region Save

    public void SaveAsset()
    {
    }
    #endregion

}
