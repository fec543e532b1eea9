/*
 * Holds one placed map object, a position, three angles and a resource index, and converts it to
 * and from a JSON object whose keys match the field names. MapItemConfig keeps lists of these and
 * calls Serialized and Unserialized on each one.
 */
using MyJson;

public class BuildConfigItem : VoBase
{

    public float PosX;
    public float PosY;
    public float PosZ;
    public float AngleX;
    public float AngleY;
    public float AngleZ;
    public int ResIndex;

    public BuildConfigItem()
    {
    }

    /// <summary>
    /// Writes all seven fields every time as number nodes. The output therefore has the same key
    /// set even when every value is zero.
    /// </summary>
    public override IJsonNode Serialized()
    {
        JsonNode_Object json = new JsonNode_Object();

        json["PosX"] = new JsonNode_ValueNumber(PosX);
        json["PosY"] = new JsonNode_ValueNumber(PosY);
        json["PosZ"] = new JsonNode_ValueNumber(PosZ);
        json["AngleX"] = new JsonNode_ValueNumber(AngleX);
        json["AngleY"] = new JsonNode_ValueNumber(AngleY);
        json["AngleZ"] = new JsonNode_ValueNumber(AngleZ);
        json["ResIndex"] = new JsonNode_ValueNumber(ResIndex);
        return json;
    }

    public override void Unserialized(IJsonNode json)
    {
        // The node must be a JSON object, because the as-cast yields null for any other node.
        JsonNode_Object o = json as JsonNode_Object;

        // A missing or null key leaves the field as it was. An item read from partial JSON keeps 0
        // for each absent value.
        if (o.ContainsKey("PosX") && !o["PosX"].IsNull()) {
            PosX = o["PosX"] as JsonNode_ValueNumber;
        }

        if (o.ContainsKey("PosY") && !o["PosY"].IsNull()) {
            PosY = o["PosY"] as JsonNode_ValueNumber;
        }

        if (o.ContainsKey("PosZ") && !o["PosZ"].IsNull()) {
            PosZ = o["PosZ"] as JsonNode_ValueNumber;
        }

        if (o.ContainsKey("AngleX") && !o["AngleX"].IsNull()) {
            AngleX = o["AngleX"] as JsonNode_ValueNumber;
        }

        if (o.ContainsKey("AngleY") && !o["AngleY"].IsNull()) {
            AngleY = o["AngleY"] as JsonNode_ValueNumber;
        }

        if (o.ContainsKey("AngleZ") && !o["AngleZ"].IsNull()) {
            AngleZ = o["AngleZ"] as JsonNode_ValueNumber;
        }

        if (o.ContainsKey("ResIndex") && !o["ResIndex"].IsNull()) {
            ResIndex = o["ResIndex"] as JsonNode_ValueNumber;
        }
    }

}
