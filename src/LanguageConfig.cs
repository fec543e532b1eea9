/*
 * Wraps the text table as a list of LanguageItem and converts it to and from a JSON object with a
 * single list key. ConfigManager.InitLanguageConfig loads it and indexes the items by id.
 */
using System.Collections.Generic;
using MyJson;

public class LanguageConfig : VoBase
{

    public List<LanguageItem> list;

    public LanguageConfig()
    {
    }

    public override IJsonNode Serialized()
    {
        JsonNode_Object json = new JsonNode_Object();

        if (list != null)
        {
            JsonNode_Array jl = new JsonNode_Array();
            foreach (LanguageItem item in list)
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
            // Null entries are skipped, so list positions can differ from the JSON array
            // positions. The array-based config classes keep those positions instead.
            list = new List<LanguageItem>();
            foreach (IJsonNode item in ja)
            {
                if (!item.IsNull())
                {
                    LanguageItem it = new LanguageItem();
                    it.Unserialized(item as JsonNode_Object);
                    list.Add(it);
                }
            }
        }
    }

}
