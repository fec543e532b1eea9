/*
 * Wraps an array of MapPropertyItem and converts it to and from a JSON object with a single list
 * key. ConfigManager.InitCorResConfig loads the mapconfig resource into it.
 */
using MyJson;

public class MapPropertyConfig : VoBase
{

    public MapPropertyItem[] list;

    public MapPropertyConfig()
    {
    }

    public override IJsonNode Serialized()
    {
        JsonNode_Object json = new JsonNode_Object();

        if (list != null)
        {
            JsonNode_Array jl = new JsonNode_Array();
            foreach (MapPropertyItem item in list)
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
            // The array matches the JSON length. Null entries stay as null slots, so indexes line
            // up with the source.
            list = new MapPropertyItem[ja.Count];
            for (int i = 0; i < list.Length; i++) {
                if (!ja[i].IsNull())
                {
                    MapPropertyItem item = new MapPropertyItem();
                    item.Unserialized(ja[i] as JsonNode_Object);
                    list[i] = item;
                }
            }
        }
    }

}
