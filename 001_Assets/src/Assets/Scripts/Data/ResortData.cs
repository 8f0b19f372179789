/*
 * Builds a ResortData whose Resorts list is deserialized with Json.NET from a JSON array of
 * resorts.
 */
using System.Collections.Generic;
using NGCore.Data;
using Newtonsoft.Json;

public class ResortData
{
    public const string ResortDataKey = "ResortData";
    
    public List<Resort> Resorts { get; set; }

    public static ResortData CreateFromJson(string json)
    {
        return new ResortData
        {
            Resorts = JsonConvert.DeserializeObject<List<Resort>>(json)
        };
    }
}
