/*
 * Holds one car record: integer stats and prices plus a name and a pic string, keyed by id in
 * ConfigManager.ClientCarConfig. Serialized emits every field under its own name. Unserialized
 * copies back only the keys that are present and not null, so the two methods round-trip a fully
 * filled object. CarConfig creates one instance for each non-null entry of its list and calls
 * Unserialized on it.
 */
using MyJson;

public class CarItemConfig : VoBase
{

    /// <summary>
    /// Key in ConfigManager.ClientCarConfig. Two records with the same id make InitCarConfig's Add
    /// throw.
    /// </summary>
    public int id;
    public int carid;
    public string name;
    public int speed;
    public int pianyi;
    public int huizheng;
    public int wdspeed;
    public int wdspeedup;
    public int upper;
    public int pianyisx;
    public string pic;
    public int mod_nub;
    public int enj_nub;
    public int pai_nub;
    public int tire_nub;
    public int com_price;
    public int time_price;

    public CarItemConfig()
    {
    }

    /// <summary>
    /// Emits all seventeen fields each time. name and pic go in as string nodes and the rest as
    /// number nodes.
    /// </summary>
    public override IJsonNode Serialized()
    {
        JsonNode_Object json = new JsonNode_Object();

        json["id"] = new JsonNode_ValueNumber(id);
        json["carid"] = new JsonNode_ValueNumber(carid);
        json["name"] = new JsonNode_ValueString(name);
        json["speed"] = new JsonNode_ValueNumber(speed);
        json["pianyi"] = new JsonNode_ValueNumber(pianyi);
        json["huizheng"] = new JsonNode_ValueNumber(huizheng);
        json["wdspeed"] = new JsonNode_ValueNumber(wdspeed);
        json["wdspeedup"] = new JsonNode_ValueNumber(wdspeedup);
        json["upper"] = new JsonNode_ValueNumber(upper);
        json["pianyisx"] = new JsonNode_ValueNumber(pianyisx);
        json["pic"] = new JsonNode_ValueString(pic);
        json["mod_nub"] = new JsonNode_ValueNumber(mod_nub);
        json["enj_nub"] = new JsonNode_ValueNumber(enj_nub);
        json["pai_nub"] = new JsonNode_ValueNumber(pai_nub);
        json["tire_nub"] = new JsonNode_ValueNumber(tire_nub);
        json["com_price"] = new JsonNode_ValueNumber(com_price);
        json["time_price"] = new JsonNode_ValueNumber(time_price);
        return json;
    }

    public override void Unserialized(IJsonNode json)
    {
        // The node must be a JSON object, because the as-cast yields null for any other node.
        JsonNode_Object o = json as JsonNode_Object;
        if (o.ContainsKey("id") && !o["id"].IsNull()) {
            // The cast node is assigned straight to an int field, so the value comes through a
            // conversion that JsonNode_ValueNumber supplies.
            id = o["id"] as JsonNode_ValueNumber;
        }
        // time_price is read out of field order. Each key is checked on its own, so the order of
        // these blocks does not change the result.
        if (o.ContainsKey("time_price") && !o["time_price"].IsNull()) {
            time_price = o["time_price"] as JsonNode_ValueNumber;
        }
        if (o.ContainsKey("carid") && !o["carid"].IsNull()) {
            carid = o["carid"] as JsonNode_ValueNumber;
        }

        // Absent or null keys leave the field unchanged. On a fresh instance, name and pic stay
        // null when the JSON omits them.
        if (o.ContainsKey("name") && !o["name"].IsNull()) {
            name = o["name"] as JsonNode_ValueString;
        }

        if (o.ContainsKey("speed") && !o["speed"].IsNull()) {
            speed = o["speed"] as JsonNode_ValueNumber;
        }

        if (o.ContainsKey("pianyi") && !o["pianyi"].IsNull()) {
            pianyi = o["pianyi"] as JsonNode_ValueNumber;
        }

        if (o.ContainsKey("huizheng") && !o["huizheng"].IsNull()) {
            huizheng = o["huizheng"] as JsonNode_ValueNumber;
        }

        if (o.ContainsKey("wdspeed") && !o["wdspeed"].IsNull()) {
            wdspeed = o["wdspeed"] as JsonNode_ValueNumber;
        }

        if (o.ContainsKey("wdspeedup") && !o["wdspeedup"].IsNull()) {
            wdspeedup = o["wdspeedup"] as JsonNode_ValueNumber;
        }

        if (o.ContainsKey("upper") && !o["upper"].IsNull()) {
            upper = o["upper"] as JsonNode_ValueNumber;
        }

        if (o.ContainsKey("pianyisx") && !o["pianyisx"].IsNull()) {
            pianyisx = o["pianyisx"] as JsonNode_ValueNumber;
        }

        if (o.ContainsKey("pic") && !o["pic"].IsNull()) {
            pic = o["pic"] as JsonNode_ValueString;
        }

        if (o.ContainsKey("mod_nub") && !o["mod_nub"].IsNull()) {
            mod_nub = o["mod_nub"] as JsonNode_ValueNumber;
        }

        if (o.ContainsKey("enj_nub") && !o["enj_nub"].IsNull()) {
            enj_nub = o["enj_nub"] as JsonNode_ValueNumber;
        }

        if (o.ContainsKey("pai_nub") && !o["pai_nub"].IsNull()) {
            pai_nub = o["pai_nub"] as JsonNode_ValueNumber;
        }

        if (o.ContainsKey("tire_nub") && !o["tire_nub"].IsNull()) {
            tire_nub = o["tire_nub"] as JsonNode_ValueNumber;
        }

        if (o.ContainsKey("com_price") && !o["com_price"].IsNull()) {
            com_price = o["com_price"] as JsonNode_ValueNumber;
        }
    }
}
