/*
 * Holds one text entry with an id, a key and a string, read from and written to a JSON object with
 * the same three keys.
 */
using MyJson;

public class LanguageItem : VoBase
{

    public int id;
    public string key;
    public string str;

    public LanguageItem()
    {
    }

    public override IJsonNode Serialized()
    {
        JsonNode_Object json = new JsonNode_Object();

        json["id"] = new JsonNode_ValueNumber(id);
        json["key"] = new JsonNode_ValueString(key);
        json["str"] = new JsonNode_ValueString(str);
        return json;
    }

    public override void Unserialized(IJsonNode json)
    {
        JsonNode_Object o = json as JsonNode_Object;

        // Absent or null keys keep the current value, so key and str stay null on a fresh
        // instance.
        if (o.ContainsKey("id") && !o["id"].IsNull()) {
            id = o["id"] as JsonNode_ValueNumber;
        }

        if (o.ContainsKey("key") && !o["key"].IsNull()) {
            key = o["key"] as JsonNode_ValueString;
        }

        if (o.ContainsKey("str") && !o["str"].IsNull()) {
            str = o["str"] as JsonNode_ValueString;
        }
    }

}
