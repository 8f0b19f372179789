/*
 * Defines the PlayFab virtual currency codes for gold and gems as shared read-only strings.
 */
using System;
using Newtonsoft.Json;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using UnityEngine;
using EntityKey = PlayFab.ClientModels.EntityKey;

public static class CurrencyTypes
{
    public static readonly string CurrencyTypeGold = "GC";
    public static readonly string CurrencyTypeGems = "NG";
}
