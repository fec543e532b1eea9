/*
 * Wraps a list of MinganItem and converts it to and from a JSON object with a single list key.
 * ConfigManager.InitMinganConfig loads it and keys the items by their str.
 */
using System.Collections.Generic;
using MyJson;

public class MinganConfig : VoBase
{

    public List<MinganItem> list;

    public MinganConfig()
    {
    }

    public override IJsonNode Serialized()
    {
        JsonNode_Object json = new JsonNode_Object();

        if (list != null)
        {
            JsonNode_Array jl = new JsonNode_Array();
            foreach (MinganItem item in list)
            {
                // Null items become null placeholders in the output array.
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
            // Null entries are dropped, so a list holding nulls comes back shorter after a round
            // trip.
            list = new List<MinganItem>();
            foreach (IJsonNode item in ja)
            {
                if (!item.IsNull())
                {
                    MinganItem it = new MinganItem();
                    it.Unserialized(item as JsonNode_Object);
                    list.Add(it);
                }
            }
        }
    }

}
