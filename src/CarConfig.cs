/*
 * Wraps the car table as an array of CarItemConfig and converts it to and from a JSON object with
 * a single list key. ConfigManager.InitCarConfig reads the cars resource through it.
 */
using MyJson;

public class CarConfig : VoBase
{

    public CarItemConfig[] list;

    public CarConfig()
    {
    }

    public override IJsonNode Serialized()
    {
        JsonNode_Object json = new JsonNode_Object();

        if (list != null)
        {
            JsonNode_Array jl = new JsonNode_Array();
            foreach (CarItemConfig item in list)
            {
                // A null element is written as a null placeholder, so array positions survive a
                // round trip.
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
            // The array is sized to the JSON array. A null entry leaves a null slot at the same
            // index instead of being dropped.
            list = new CarItemConfig[ja.Count];
            for (int i = 0; i < list.Length; i++) {
                if (!ja[i].IsNull())
                {
                    CarItemConfig item = new CarItemConfig();
                    item.Unserialized(ja[i] as JsonNode_Object);
                    list[i] = item;
                }
            }
        }
    }

}
