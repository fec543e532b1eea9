/*
 * Wraps an array of SuffixItem and converts it to and from a JSON object with a single list key.
 * It follows the same array rules as CarConfig and MapPropertyConfig.
 */
using MyJson;

public class SuffixConfig : VoBase
{

    public SuffixItem[] list;

    public SuffixConfig()
    {
    }

    public override IJsonNode Serialized()
    {
        JsonNode_Object json = new JsonNode_Object();

        if (list != null)
        {
            JsonNode_Array jl = new JsonNode_Array();
            foreach (SuffixItem item in list)
            {
                // A null slot is written as a null placeholder, so reading the output back
                // restores the same slot.
                jl.Add(item != null ? item.Serialized() : jsonNull());
            }
            json["list"] = jl;
        }
        else
        {
            json["list"] = jsonNull();
        }
        return json;
    }

    public override void Unserialized(IJsonNode json)
    {
        JsonNode_Object o = json as JsonNode_Object;

        if (o.ContainsKey("list") && !o["list"].IsNull()) {
            JsonNode_Array ja = o["list"] as JsonNode_Array;
            // Positions follow the JSON array, and a null entry leaves a null slot instead of
            // being removed.
            list = new SuffixItem[ja.Count];
            for (int i = 0; i < list.Length; i++) {
                if (!ja[i].IsNull())
                {
                    SuffixItem item = new SuffixItem();
                    item.Unserialized(ja[i] as JsonNode_Object);
                    list[i] = item;
                }
            }
        }
    }

}
