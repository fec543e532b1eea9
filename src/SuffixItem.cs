/*
 * Holds a single string index, written under the key index and read back only when that key is
 * present and not null.
 */
using MyJson;

public class SuffixItem : VoBase
{

    public string index;

    public SuffixItem()
    {
    }

    public override IJsonNode Serialized()
    {
        JsonNode_Object json = new JsonNode_Object();

        json["index"] = new JsonNode_ValueString(index);
        return json;
    }

    public override void Unserialized(IJsonNode json)
    {
        JsonNode_Object o = json as JsonNode_Object;

        if (o.ContainsKey("index") && !o["index"].IsNull()) {
            index = o["index"] as JsonNode_ValueString;
        }
    }

}
