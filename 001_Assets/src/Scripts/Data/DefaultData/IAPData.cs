using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public class IAPData
{
    #region Constants

    public const string IAPDataKey = "IAP";

    #endregion

    #region Public Members

    /// <summary> Collection of In App Purchase. </summary>
    public List<NGCore.IAP.IAPDefinition> Iaps { get; set; }

    #endregion

    #region Public Functions

    /// <summary> Create IAPDefinition from a json text. </summary>
    public static IAPData CreateFromJson(string json)
    {
        // Iaps holds whatever the JSON array deserializes to. A literal null in the text leaves
        // Iaps null.
        return new IAPData
        {
            Iaps = JsonConvert.DeserializeObject<List<NGCore.IAP.IAPDefinition>>(json),
        };
    }

    #endregion
}
