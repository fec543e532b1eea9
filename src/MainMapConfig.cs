/*
 * Wraps a list of MapItemConfig and converts it to and from a JSON object with a single list key.
 * Each entry is a full map with its own placement lists.
 */
using System.Collections.Generic;
using MyJson;

public class MainMapConfig : VoBase
{

    public List<MapItemConfig> list;

    public MainMapConfig()
    {
    }

    public override IJsonNode Serialized()
    {
        JsonNode_Object json = new JsonNode_Object();

        if (list != null)
        {
            JsonNode_Array jl = new JsonNode_Array();
            foreach (MapItemConfig item in list)
            {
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
            // A fresh list replaces any previous one. Null entries are skipped rather than kept as
            // null slots.
            list = new List<MapItemConfig>();
            foreach (IJsonNode item in ja)
            {
                if (!item.IsNull())
                {
                    MapItemConfig it = new MapItemConfig();
                    it.Unserialized(item as JsonNode_Object);
                    list.Add(it);
                }
            }
        }
    }

}
