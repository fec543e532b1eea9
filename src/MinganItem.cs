/*
 * Holds one entry with an id and a str, read from and written to a JSON object with those two
 * keys.
 */
using MyJson;

public class MinganItem : VoBase
{

    public int id;
    /// <summary>
    /// Used as the key of ConfigManager.ClientMinganConfig, which keeps only the first entry for
    /// each str.
    /// </summary>
    public string str;

    public MinganItem()
    {
    }

    public override IJsonNode Serialized()
    {
        JsonNode_Object json = new JsonNode_Object();

        json["id"] = new JsonNode_ValueNumber(id);
        json["str"] = new JsonNode_ValueString(str);
        return json;
    }

    public override void Unserialized(IJsonNode json)
    {
        JsonNode_Object o = json as JsonNode_Object;

        if (o.ContainsKey("id") && !o["id"].IsNull()) {
            id = o["id"] as JsonNode_ValueNumber;
        }

        if (o.ContainsKey("str") && !o["str"].IsNull()) {
            str = o["str"] as JsonNode_ValueString;
        }
    }

}
