/*
 * Maps country codes to flag data by loading a JSON list from Resources and then adding the
 * serialized extra flags. Lookups uppercase the code, and an empty code falls back to the default
 * flag. The dictionary is built in Awake, or on the first lookup if that comes sooner.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using TelneDor.Core;
using TelneDor.Util;
using TelneDor.Utilities;

public class FlagInfo
{
    /// <summary>
    /// Copies code, name and sprite out of the FlagData at construction time.
    /// </summary>
    public FlagInfo(FlagData flag)
    {
        this.CountryCode = flag.CountryCode;
        this.CountryName = flag.CountryName;
        this.CountryIcon = flag.Sprite;
    }

    public string CountryName { get; private set; }
    public string CountryCode { get; private set; }
    public Sprite CountryIcon { get; private set; }
}

public class FlagManager : MonoBehaviour
{
    [SerializeField] FlagData[] _extraFlags;
    [SerializeField] FlagData _defaultFlag;
    Dictionary<string, FlagData> _flagsDict;

    public FlagData DefaultFlag { get { return _defaultFlag; } }

    void Awake() {
        BuildFlagsDict();
    }

    public FlagData GetFlagByCountryCode(string countryCode) {
        if (string.IsNullOrEmpty(countryCode))
        {
            return _defaultFlag;
        }

        // Builds the dictionary here when a lookup arrives before Awake has run.
        if (_flagsDict == null) BuildFlagsDict();
        // The code is uppercased but stored keys are not, so only keys that are already uppercase
        // can match.
        return _flagsDict.Fetch(countryCode.ToUpper(), _defaultFlag);
    }

    void BuildFlagsDict() {
        _flagsDict = new Dictionary<string, FlagData>();
        TextAsset asset = Resources.Load<TextAsset>("flags/country");
        var list = JsonHelper.ListFromJson(asset.text);
        for (int i = 0; i < list.Count; i++)
        {
            // Entries that are not JSON objects are skipped.
            var dict = list[i] as Dictionary<string, object>;
            if (dict != null)
            {
                var flag = new FlagData(dict);
                _flagsDict[flag.CountryCode] = flag;
            }
        }

        // Extra flags are added after the JSON entries, so they replace any entry with the same
        // code.
        for (int i = 0; i < _extraFlags.Length; i++)
        {
            _flagsDict[_extraFlags[i].CountryCode] = _extraFlags[i];
        }
    }
}
