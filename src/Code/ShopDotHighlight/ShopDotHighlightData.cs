/*
 * Serializable record of an entity's shop section and dot-highlight state.
 */
using Newtonsoft.Json;

[System.Serializable]
public class ShopDotHighlightData
{
    [JsonProperty("N")]
    public string EntityName;

    public ShopWidget.ShopSection ShopSection;

    public DotHighlightState State;
}
