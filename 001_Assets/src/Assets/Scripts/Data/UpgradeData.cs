/*
 * Parses a JSON array into a list of upgrade steps with Json.NET; each step holds a shard count
 * and a gold cost.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class UpgradeData 
{
	public const string UpgradeDataKey = "UpgradeData";
	
	public List<Upgrade> Upgrades { get; set; }

	public static UpgradeData CreateFromJson(string json)
	{
		return new UpgradeData
		{
			Upgrades = JsonConvert.DeserializeObject<List<Upgrade>>(json)
		};
	}

	public struct Upgrade
	{
		public int Shards;
		public int Gold;
	}
}
