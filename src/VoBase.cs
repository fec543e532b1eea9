/*
 * Base for the config classes, which override Serialized and Unserialized. The string overload
 * parses text before dispatching, and an empty string leaves the object untouched.
 */
using UnityEngine;
using MyJson;

public class VoBase
{

    public VoBase()
    {
    }

    public virtual IJsonNode Serialized()
    {
        return null;
    }

    public virtual void Unserialized(IJsonNode json)
    {

    }

    public void Unserialized(string json)
    {
        if (json != string.Empty) Unserialized(MyJson.MyJson.Parse(json));
    }

    protected JsonNode_ValueNumber jsonNull()
    {
        JsonNode_ValueNumber jvn = new JsonNode_ValueNumber();
        jvn.SetNull();
        return jvn;
    }

}
