/*
 * Describes one map as three lists of BuildConfigItem placements plus an index and a background
 * type. The JSON form uses the keys list, index, bgtype, abslist and decoratelist. Each list is
 * written as a JSON array, or as a null placeholder when the field is null, and is read back with
 * null elements skipped. ConfigManager.InitMainMapConfig fills one instance per map entry and then
 * overwrites index and bgtype from that entry.
 */
using System.Collections.Generic;
using MyJson;

public class MapItemConfig : VoBase
{

    public List<BuildConfigItem> list;
    /// <summary>
    /// Serves as the map's key in ConfigManager.ClientMainMapConfig.
    /// </summary>
    public int index;
	public List<BuildConfigItem> abslist;
	public List<BuildConfigItem> decoratelist;
    public int bgtype;

    public MapItemConfig()
    {
    }

    public override IJsonNode Serialized()
    {
        JsonNode_Object json = new JsonNode_Object();

        if (list != null)
        {
            JsonNode_Array jl = new JsonNode_Array();
            foreach (BuildConfigItem item in list)
            {
                // Null placements become null placeholders here, but Unserialized drops them, so a
                // round trip can shorten the list.
                jl.Add(item != null ? item.Serialized() : jsonNull());
            }
            json["list"] = jl;
        }
        else
        {
            json["list"] = jsonNull();
        }

        json["index"] = new JsonNode_ValueNumber(index);
        json["bgtype"] = new JsonNode_ValueNumber(bgtype);

		if (abslist != null)
		{
			JsonNode_Array jl = new JsonNode_Array();
			foreach (BuildConfigItem item in abslist)
			{
				jl.Add(item != null ? item.Serialized() : jsonNull());
			}
			json["abslist"] = jl;
		}
		else
		{
			json["abslist"] = jsonNull();
		}

		if (decoratelist != null)
		{
			JsonNode_Array jl = new JsonNode_Array();
			foreach (BuildConfigItem item in decoratelist)
			{
				jl.Add(item != null ? item.Serialized() : jsonNull());
			}
			json["decoratelist"] = jl;
		}
		else
		{
			json["decoratelist"] = jsonNull();
		}
        return json;
    }

    public override void Unserialized(IJsonNode json)
    {
        JsonNode_Object o = json as JsonNode_Object;

        // A missing or null list key leaves the current list untouched. On a fresh instance that
        // list is null, so callers must handle a null list.
        if (o.ContainsKey("list") && !o["list"].IsNull()) {
            JsonNode_Array ja = o["list"] as JsonNode_Array;
            list = new List<BuildConfigItem>();
            foreach (IJsonNode item in ja)
            {
                if (!item.IsNull())
                {
                    BuildConfigItem it = new BuildConfigItem();
                    it.Unserialized(item as JsonNode_Object);
                    list.Add(it);
                }
            }
        }

        if (o.ContainsKey("index") && !o["index"].IsNull()) {
            index = o["index"] as JsonNode_ValueNumber;
        }

        if (o.ContainsKey("bgtype") && !o["bgtype"].IsNull()) {
            bgtype = o["bgtype"] as JsonNode_ValueNumber;
        }

		// abslist and decoratelist follow the same rules as list. Each is replaced by a fresh List
		// only when its key holds a non-null value.
		if (o.ContainsKey("abslist") && !o["abslist"].IsNull()) {
			JsonNode_Array ja = o["abslist"] as JsonNode_Array;
			abslist = new List<BuildConfigItem>();
			foreach (IJsonNode item in ja)
			{
				if (!item.IsNull())
				{
					BuildConfigItem it = new BuildConfigItem();
					it.Unserialized(item as JsonNode_Object);
					abslist.Add(it);
				}
			}
		}

		if (o.ContainsKey("decoratelist") && !o["decoratelist"].IsNull()) {
			JsonNode_Array ja = o["decoratelist"] as JsonNode_Array;
			decoratelist = new List<BuildConfigItem>();
			foreach (IJsonNode item in ja)
			{
				if (!item.IsNull())
				{
					BuildConfigItem it = new BuildConfigItem();
					it.Unserialized(item as JsonNode_Object);
					decoratelist.Add(it);
				}
			}
		}
    }

}
