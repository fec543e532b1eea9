/*
 * Defines the game's configuration tables and player save record, each as a set of public fields
 * that convert to and from a MyJson node tree. Every class overrides VoBase's Serialized, which
 * builds a JsonNode_Object under literal key strings, and Unserialized, which casts the incoming
 * node to an object and copies back only the keys that are present and not null. The container
 * classes hold one "list" array and hand each element to a new item instance, so reading a table
 * goes container first, then one item at a time. Writing and reading use the same key strings, so
 * records round-trip, except that null list entries are dropped on read.
 */
using System.Collections.Generic;
using UnityEngine;
using MyJson;

#region MapPropertyItem

/// <summary>
/// One row of a map table. The ids and counts are ints, while numrange and aispeed are kept as raw
/// strings that this class stores and writes back without parsing.
/// </summary>
public class MapPropertyItem : VoBase
{
	public int id;
	public int resid;
	public int type;
	public int sp_down;
	public int map;
	public int backdrop;
	public string numrange;
	public int aicount;
	public int coin;
	public string aispeed;

	public MapPropertyItem()
	{

	}

	/// <summary>
	/// Writes all ten fields on every call. A default-constructed item therefore serializes as
	/// zeros and null strings rather than leaving keys out.
	/// </summary>
	public override IJsonNode Serialized()
	{
		JsonNode_Object jo = new JsonNode_Object();
		jo["id"] = new JsonNode_ValueNumber(id);
		jo["resid"] = new JsonNode_ValueNumber(resid);
		jo["type"] = new JsonNode_ValueNumber(type);
		jo["sp_down"] = new JsonNode_ValueNumber(sp_down);
		jo["map"] = new JsonNode_ValueNumber(map);
		jo["backdrop"] = new JsonNode_ValueNumber(backdrop);
		jo["numrange"] = new JsonNode_ValueString(numrange);
		jo["aicount"] = new JsonNode_ValueNumber(aicount);
		jo["coin"] = new JsonNode_ValueNumber(coin);
		jo["aispeed"] = new JsonNode_ValueString(aispeed);
		return jo;
	}

	/// <summary>
	/// A field whose key is missing or null keeps its current value. Calling this on an item that
	/// is already filled merges into it rather than resetting it, and on a fresh item those fields
	/// stay 0 or null. The first cast throws InvalidCastException if the node is not a
	/// JsonNode_Object.
	/// </summary>
	public override void Unserialized(IJsonNode json)
	{
		JsonNode_Object jb = (JsonNode_Object)json;
		// ContainsKey runs before the indexer, so lookups only touch keys that exist. Each block
		// is independent, which is why reading in a different order from Serialized has no effect.
		if (jb.ContainsKey("id") && !jb["id"].IsNull())
		{
			// The int conversion is applied to whatever number the node holds, so a
			// fractional value in the file does not survive as a fraction.
			id = (JsonNode_ValueNumber)jb["id"];
		}
		if (jb.ContainsKey("coin") && !jb["coin"].IsNull())
		{
			// If a present, non-null node is not a JsonNode_ValueNumber, this cast throws. The
			// fields handled after it in this method are then left untouched.
			coin = (JsonNode_ValueNumber)jb["coin"];
		}
		if (jb.ContainsKey("resid") && !jb["resid"].IsNull())
		{
			resid = (JsonNode_ValueNumber)jb["resid"];
		}
		if (jb.ContainsKey("type") && !jb["type"].IsNull())
		{
			type = (JsonNode_ValueNumber)jb["type"];
		}
		if (jb.ContainsKey("sp_down") && !jb["sp_down"].IsNull())
		{
			sp_down = (JsonNode_ValueNumber)jb["sp_down"];
		}
		if (jb.ContainsKey("map") && !jb["map"].IsNull())
		{
			map = (JsonNode_ValueNumber)jb["map"];
		}
		if (jb.ContainsKey("backdrop") && !jb["backdrop"].IsNull())
		{
			backdrop = (JsonNode_ValueNumber)jb["backdrop"];
		}
		if (jb.ContainsKey("numrange") && !jb["numrange"].IsNull())
		{
			// String fields go through JsonNode_ValueString in the same way. A number stored under
			// "numrange" would fail this cast instead of being converted.
			numrange = (JsonNode_ValueString)jb["numrange"];
		}
		if (jb.ContainsKey("aicount") && !jb["aicount"].IsNull())
		{
			aicount = (JsonNode_ValueNumber)jb["aicount"];
		}
		if (jb.ContainsKey("aispeed") && !jb["aispeed"].IsNull())
		{
			aispeed = (JsonNode_ValueString)jb["aispeed"];
		}
	}
}

#endregion

#region MainExcTextList

/// <summary>
/// Holds MainExcTextItem rows under the single key "list". Every container class below repeats this
/// same shape with its own item type.
/// </summary>
public class MainExcTextList : VoBase
{
	/// <summary>
	/// Stays null until Unserialized finds a non-null "list", so callers reading a fresh instance
	/// must check for null.
	/// </summary>
	public List<MainExcTextItem> list;
	public MainExcTextList()
	{

	}

	/// <summary>
	/// A null list is written as an explicit JSON null, not an empty array. Null elements become
	/// null array entries, so positions are kept on write.
	/// </summary>
	public override IJsonNode Serialized()
	{
		JsonNode_Object jb = new JsonNode_Object();
		if (list != null)
		{
			JsonNode_Array ja = new JsonNode_Array();
			foreach (MainExcTextItem item in list)
			{
				ja.Add(item != null ? item.Serialized() : jsonNull());
			}
			jb["list"] = ja;
		}
		else
		{
			jb["list"] = jsonNull();
		}
		return jb;
	}

	/// <summary>
	/// A present array always replaces the field with a new list, and an empty array gives an empty
	/// list rather than null. A missing or null "list" leaves the field as it was.
	/// </summary>
	public override void Unserialized(IJsonNode json)
	{
		JsonNode_Object jb = (JsonNode_Object)json;
		if (jb.ContainsKey("list") && !jb["list"].IsNull())
		{
			JsonNode_Array ja = (JsonNode_Array)jb["list"];
			this.list = new List<MainExcTextItem>();
			foreach (IJsonNode jt in ja)
			{
				// Null entries are skipped. An array written as [a, null, b] reads back as the
				// two-item list [a, b], and every later item moves down one index.
				if (!jt.IsNull())
				{
					MainExcTextItem item = new MainExcTextItem();
					// Each element must be a JSON object or the cast throws. Because this.list was
					// assigned before the loop, it is then left holding only the items read so
					// far.
					item.Unserialized((JsonNode_Object)jt);
					this.list.Add(item);
				}
			}
		}
	}
}

/// <summary>
/// A three-field row: two int codes plus mapstr, which is stored as an opaque string.
/// </summary>
public class MainExcTextItem : VoBase
{
	public int id;
	public int bgtype;
	public string mapstr;

	public MainExcTextItem()
	{

	}

	/// <summary>
	/// The key order here differs from the field order. That is harmless because Unserialized looks
	/// each key up by name.
	/// </summary>
	public override IJsonNode Serialized()
	{
		JsonNode_Object jb = new JsonNode_Object();
		jb["id"] = new JsonNode_ValueNumber(id);
		jb["mapstr"] = new JsonNode_ValueString(mapstr);
		jb["bgtype"] = new JsonNode_ValueNumber(bgtype);
		return jb;
	}

	public override void Unserialized(IJsonNode json)
	{
		JsonNode_Object jb = (JsonNode_Object)json;
		if (jb.ContainsKey("id") && !jb["id"].IsNull())
		{
			id = (JsonNode_ValueNumber)jb["id"];
		}
		if (jb.ContainsKey("bgtype") && !jb["bgtype"].IsNull())
		{
			bgtype = (JsonNode_ValueNumber)jb["bgtype"];
		}
		if (jb.ContainsKey("mapstr") && !jb["mapstr"].IsNull())
		{
			mapstr = (JsonNode_ValueString)jb["mapstr"];
		}
	}
}

#endregion

#region UsePlayConfig

/// <summary>
/// A flat player state record with no nested list. Serialized writes all fourteen fields and
/// Unserialized reads the same fourteen keys, so every field survives a round trip.
/// </summary>
public class UsePlayConfig : VoBase
{
	public string Name;
	public int CaseIndex;
	public int CarIndex;
	public int MaxCarIndex;
	/// <summary>
	/// Held as a string, so whatever format produced it is stored and written back unchanged. This
	/// class never parses it.
	/// </summary>
	public string LeaveTime;
	public int Coin;
	public int GoodBoxNub;
	public int GeneralBoxNub;
	public int FlyBoxTime;
	public int addcartime;
	/// <summary>
	/// Four separately numbered fields, each with its own key, rather than an array. Adding a fifth
	/// needs a new field plus one line in both Serialized and Unserialized.
	/// </summary>
	public int CurBody0;
	public int CurBody1;
	public int CurBody2;
	public int CurBody3;

	public UsePlayConfig()
	{

	}

	/// <summary>
	/// Keys use the same capitalization as the fields, such as "Name" and "CaseIndex", while
	/// "addcartime" is all lower case. Saved JSON must use these exact spellings to be read back.
	/// </summary>
	public override IJsonNode Serialized()
	{
		JsonNode_Object jb = new JsonNode_Object();
		jb["Name"] = new JsonNode_ValueString(Name);
		jb["CaseIndex"] = new JsonNode_ValueNumber(CaseIndex);
		jb["CarIndex"] = new JsonNode_ValueNumber(CarIndex);
		jb["MaxCarIndex"] = new JsonNode_ValueNumber(MaxCarIndex);
		jb["LeaveTime"] = new JsonNode_ValueString(LeaveTime);
		jb["Coin"] = new JsonNode_ValueNumber(Coin);
		jb["addcartime"] = new JsonNode_ValueNumber(addcartime);
		jb["CurBody0"] = new JsonNode_ValueNumber(CurBody0);
		jb["CurBody1"] = new JsonNode_ValueNumber(CurBody1);
		jb["CurBody2"] = new JsonNode_ValueNumber(CurBody2);
		jb["CurBody3"] = new JsonNode_ValueNumber(CurBody3);
		jb["GoodBoxNub"] = new JsonNode_ValueNumber(GoodBoxNub);
		jb["GeneralBoxNub"] = new JsonNode_ValueNumber(GeneralBoxNub);
		jb["FlyBoxTime"] = new JsonNode_ValueNumber(FlyBoxTime);
		return jb;
	}

	/// <summary>
	/// Reading merges into the existing values. A save that lacks "Coin", for example, leaves Coin
	/// at whatever this instance already held, which is 0 on a fresh object.
	/// </summary>
	public override void Unserialized(IJsonNode json)
	{
		JsonNode_Object jb = (JsonNode_Object)json;
		if (jb.ContainsKey("Name") && !jb["Name"].IsNull())
		{
			Name = (JsonNode_ValueString)jb["Name"];
		}
		if (jb.ContainsKey("addcartime") && !jb["addcartime"].IsNull())
		{
			addcartime = (JsonNode_ValueNumber)jb["addcartime"];
		}
		if (jb.ContainsKey("FlyBoxTime") && !jb["FlyBoxTime"].IsNull())
		{
			FlyBoxTime = (JsonNode_ValueNumber)jb["FlyBoxTime"];
		}
		if (jb.ContainsKey("CaseIndex") && !jb["CaseIndex"].IsNull())
		{
			CaseIndex = (JsonNode_ValueNumber)jb["CaseIndex"];
		}
		if (jb.ContainsKey("CarIndex") && !jb["CarIndex"].IsNull())
		{
			CarIndex = (JsonNode_ValueNumber)jb["CarIndex"];
		}
		if (jb.ContainsKey("GoodBoxNub") && !jb["GoodBoxNub"].IsNull())
		{
			GoodBoxNub = (JsonNode_ValueNumber)jb["GoodBoxNub"];
		}
		if (jb.ContainsKey("GeneralBoxNub") && !jb["GeneralBoxNub"].IsNull())
		{
			GeneralBoxNub = (JsonNode_ValueNumber)jb["GeneralBoxNub"];
		}
		if (jb.ContainsKey("MaxCarIndex") && !jb["MaxCarIndex"].IsNull())
		{
			MaxCarIndex = (JsonNode_ValueNumber)jb["MaxCarIndex"];
		}
		if (jb.ContainsKey("LeaveTime") && !jb["LeaveTime"].IsNull())
		{
			LeaveTime = (JsonNode_ValueString)jb["LeaveTime"];
		}
		if (jb.ContainsKey("Coin") && !jb["Coin"].IsNull())
		{
			Coin = (JsonNode_ValueNumber)jb["Coin"];
		}
		if (jb.ContainsKey("CurBody0") && !jb["CurBody0"].IsNull())
		{
			CurBody0 = (JsonNode_ValueNumber)jb["CurBody0"];
		}
		if (jb.ContainsKey("CurBody1") && !jb["CurBody1"].IsNull())
		{
			CurBody1 = (JsonNode_ValueNumber)jb["CurBody1"];
		}
		if (jb.ContainsKey("CurBody2") && !jb["CurBody2"].IsNull())
		{
			CurBody2 = (JsonNode_ValueNumber)jb["CurBody2"];
		}
		if (jb.ContainsKey("CurBody3") && !jb["CurBody3"].IsNull())
		{
			CurBody3 = (JsonNode_ValueNumber)jb["CurBody3"];
		}
	}
}

#endregion

#region BufConfig

/// <summary>
/// Holds the buff table as BufItem rows under "list", using the same null and empty rules as
/// MainExcTextList.
/// </summary>
public class BufConfig : VoBase
{
	public List<BufItem> list;
	public BufConfig()
	{

	}

	public override IJsonNode Serialized()
	{
		JsonNode_Object jb = new JsonNode_Object();
		if (list != null)
		{
			JsonNode_Array ja = new JsonNode_Array();
			foreach (BufItem item in list)
			{
				ja.Add(item != null ? item.Serialized() : jsonNull());
			}
			jb["list"] = ja;
		}
		else
		{
			jb["list"] = jsonNull();
		}
		return jb;
	}

	public override void Unserialized(IJsonNode json)
	{
		JsonNode_Object jb = (JsonNode_Object)json;
		// Only a present, non-null array rebuilds the list. Otherwise any list assigned earlier is
		// kept as it is.
		if (jb.ContainsKey("list") && !jb["list"].IsNull())
		{
			JsonNode_Array ja = (JsonNode_Array)jb["list"];
			this.list = new List<BufItem>();
			foreach (IJsonNode jt in ja)
			{
				if (!jt.IsNull())
				{
					BufItem item = new BufItem();
					item.Unserialized((JsonNode_Object)jt);
					this.list.Add(item);
				}
			}
		}
	}
}

/// <summary>
/// A timed buff entry: an int id plus two float times. Unlike the int fields in the other classes,
/// these can hold fractions.
/// </summary>
public class BufItem : VoBase
{
	public int BufId;
	public float NeedTime;//购买(触发)BUF需要的时间
	public float UseTime;//BUF效果持续的时间

	/// <summary>
	/// The parameterless form is what BufConfig.Unserialized uses: it creates an empty item and
	/// then fills it from JSON.
	/// </summary>
	public BufItem()

	{

	}

	/// <summary>
	/// BUF触发类型（超级按树，金钱，速度，双倍等）
	/// </summary>
	public BufItem(int bufid, int needtime, int usetime)
	{
		// The int arguments widen to float. For example, new BufItem(2, 5, 10) gives BufId 2,
		// NeedTime 5f and UseTime 10f, so fractional times can only come from the fields or from
		// Unserialized.
		BufId = bufid;
		NeedTime = needtime;
		UseTime = usetime;
	}

	public override IJsonNode Serialized()
	{
		JsonNode_Object jb = new JsonNode_Object();
		jb["BufId"] = new JsonNode_ValueNumber(BufId);
		// NeedTime and UseTime are passed to JsonNode_ValueNumber as floats rather than ints.
		jb["NeedTime"] = new JsonNode_ValueNumber(NeedTime);
		jb["UseTime"] = new JsonNode_ValueNumber(UseTime);
		return jb;
	}

	public override void Unserialized(IJsonNode json)
	{
		JsonNode_Object jb = (JsonNode_Object)json;
		// BufId is read through the int conversion, unlike the two float reads that follow.
		if (jb.ContainsKey("BufId") && !jb["BufId"].IsNull())
		{
			BufId = (JsonNode_ValueNumber)jb["BufId"];
		}
		if (jb.ContainsKey("NeedTime") && !jb["NeedTime"].IsNull())
		{
			// Read as float, matching the field, so a value such as 2.5 keeps its fraction here
			// but would not in the int reads elsewhere.
			NeedTime = (JsonNode_ValueNumber)jb["NeedTime"];

		}
		if (jb.ContainsKey("UseTime") && !jb["UseTime"].IsNull())
		{
			UseTime = (JsonNode_ValueNumber)jb["UseTime"];
		}
	}
}

#endregion

#region SponsorConfig

/// <summary>
/// Holds sponsor rows as SponsorItem entries under "list", built and read in the same way as the
/// other containers.
/// </summary>
public class SponsorConfig : VoBase
{
	public List<SponsorItem> list;
	public SponsorConfig()
	{

	}

	public override IJsonNode Serialized()
	{
		JsonNode_Object jb = new JsonNode_Object();
		if (list != null)
		{
			JsonNode_Array ja = new JsonNode_Array();
			foreach (SponsorItem item in list)
			{
				ja.Add(item != null ? item.Serialized() : jsonNull());
			}
			jb["list"] = ja;
		}
		else
		{
			jb["list"] = jsonNull();
		}
		return jb;
	}

	public override void Unserialized(IJsonNode json)
	{
		JsonNode_Object jb = (JsonNode_Object)json;
		if (jb.ContainsKey("list") && !jb["list"].IsNull())
		{
			JsonNode_Array ja = (JsonNode_Array)jb["list"];
			this.list = new List<SponsorItem>();
			foreach (IJsonNode jt in ja)
			{
				if (!jt.IsNull())
				{
					SponsorItem item = new SponsorItem();
					item.Unserialized((JsonNode_Object)jt);
					this.list.Add(item);
				}
			}
		}
	}
}

/// <summary>
/// The four int fields sit alongside cost, which is a string and is not parsed here.
/// </summary>
public class SponsorItem : VoBase
{
	public int id;
	public int scxid;
	public int type;
	public int nub;
	public string cost;
	public SponsorItem()
	{

	}

	public override IJsonNode Serialized()
	{
		JsonNode_Object jb = new JsonNode_Object();
		jb["id"] = new JsonNode_ValueNumber(id);
		jb["scxid"] = new JsonNode_ValueNumber(scxid);
		jb["type"] = new JsonNode_ValueNumber(type);
		jb["nub"] = new JsonNode_ValueNumber(nub);
		jb["cost"] = new JsonNode_ValueString(cost);
		return jb;
	}

	public override void Unserialized(IJsonNode json)
	{
		JsonNode_Object jb = (JsonNode_Object)json;
		// Each key is read independently. A row that has only "id" leaves scxid, type and nub at 0
		// and cost null on a fresh item.
		if (jb.ContainsKey("id") && !jb["id"].IsNull())
		{
			id = (JsonNode_ValueNumber)jb["id"];
		}
		if (jb.ContainsKey("scxid") && !jb["scxid"].IsNull())
		{
			scxid = (JsonNode_ValueNumber)jb["scxid"];
		}
		if (jb.ContainsKey("type") && !jb["type"].IsNull())
		{
			type = (JsonNode_ValueNumber)jb["type"];
		}
		if (jb.ContainsKey("nub") && !jb["nub"].IsNull())
		{
			nub = (JsonNode_ValueNumber)jb["nub"];
		}
		if (jb.ContainsKey("cost") && !jb["cost"].IsNull())
		{
			cost = (JsonNode_ValueString)jb["cost"];
		}
	}
}
#endregion

#region AiConfig

/// <summary>
/// Holds AI entries as AiName objects under "list".
/// </summary>
public class AiConfig : VoBase
{
	public List<AiName> list;
	public AiConfig()
	{

	}

	public override IJsonNode Serialized()
	{
		JsonNode_Object jb = new JsonNode_Object();
		if (list != null)
		{
			JsonNode_Array ja = new JsonNode_Array();
			foreach (AiName item in list)
			{
				ja.Add(item != null ? item.Serialized() : jsonNull());
			}
			jb["list"] = ja;
		}
		else
		{
			jb["list"] = jsonNull();
		}
		return jb;
	}

	public override void Unserialized(IJsonNode json)
	{
		JsonNode_Object jb = (JsonNode_Object)json;
		if (jb.ContainsKey("list") && !jb["list"].IsNull())
		{
			JsonNode_Array ja = (JsonNode_Array)jb["list"];
			this.list = new List<AiName>();
			foreach (IJsonNode jt in ja)
			{
				if (!jt.IsNull())
				{
					AiName item = new AiName();
					item.Unserialized((JsonNode_Object)jt);
					this.list.Add(item);
				}
			}
		}
	}
}

/// <summary>
/// Wraps one name string in an object, so the stored array has the form [{"name": ...}, ...] rather
/// than bare strings.
/// </summary>
public class AiName : VoBase
{
	public string name;
	public AiName()
	{

	}

	/// <summary>
	/// A null name is still passed to JsonNode_ValueString, so the key is always written.
	/// </summary>
	public override IJsonNode Serialized()
	{
		JsonNode_Object jb = new JsonNode_Object();
		jb["name"] = new JsonNode_ValueString(name);
		return jb;
	}

	public override void Unserialized(IJsonNode json)
	{
		JsonNode_Object jb = (JsonNode_Object)json;
		// A missing or null "name" leaves the field null on a fresh item.
		if (jb.ContainsKey("name") && !jb["name"].IsNull())
		{
			name = (JsonNode_ValueString)jb["name"];
		}
	}
}

#endregion

#region ramcarconfig

/// <summary>
/// Holds ramcaritem rows under "list", with the same rules as the other containers: nulls are
/// skipped on read and an empty array gives an empty list.
/// </summary>
public class ramcarconfig : VoBase
{
	public List<ramcaritem> list;
	public ramcarconfig()
	{

	}

	public override IJsonNode Serialized()
	{
		JsonNode_Object jb = new JsonNode_Object();
		if (list != null)
		{
			JsonNode_Array ja = new JsonNode_Array();
			foreach (ramcaritem item in list)
			{
				ja.Add(item != null ? item.Serialized() : jsonNull());
			}
			jb["list"] = ja;
		}
		else
		{
			jb["list"] = jsonNull();
		}
		return jb;
	}

	public override void Unserialized(IJsonNode json)
	{
		JsonNode_Object jb = (JsonNode_Object)json;
		if (jb.ContainsKey("list") && !jb["list"].IsNull())
		{
			JsonNode_Array ja = (JsonNode_Array)jb["list"];
			this.list = new List<ramcaritem>();
			foreach (IJsonNode jt in ja)
			{
				if (!jt.IsNull())
				{
					ramcaritem item = new ramcaritem();
					item.Unserialized((JsonNode_Object)jt);
					this.list.Add(item);
				}
			}
		}
	}
}

/// <summary>
/// Each row mixes three ints with str, which is stored as a plain string and not interpreted here.
/// </summary>
public class ramcaritem : VoBase
{
	public int id;
	public int carid;
	public string str;
	public int type;
	public ramcaritem()
	{

	}

	public override IJsonNode Serialized()
	{
		JsonNode_Object jb = new JsonNode_Object();
		jb["id"] = new JsonNode_ValueNumber(id);
		jb["carid"] = new JsonNode_ValueNumber(carid);
		jb["str"] = new JsonNode_ValueString(str);
		jb["type"] = new JsonNode_ValueNumber(type);
		return jb;
	}

	public override void Unserialized(IJsonNode json)
	{
		JsonNode_Object jb = (JsonNode_Object)json;
		if (jb.ContainsKey("id") && !jb["id"].IsNull())
		{
			id = (JsonNode_ValueNumber)jb["id"];
		}
		if (jb.ContainsKey("carid") && !jb["carid"].IsNull())
		{
			carid = (JsonNode_ValueNumber)jb["carid"];
		}
		if (jb.ContainsKey("str") && !jb["str"].IsNull())
		{
			str = (JsonNode_ValueString)jb["str"];
		}
		if (jb.ContainsKey("type") && !jb["type"].IsNull())
		{
			type = (JsonNode_ValueNumber)jb["type"];
		}
	}
}

#endregion

#region boxprobconfig

/// <summary>
/// Box drop odds table; the values are whole numbers read as int, so fractional odds in the
/// file do not survive.
/// </summary>
public class boxprobconfig : VoBase
{
	/// <summary>
	/// Null until a non-null "list" is read. After that it holds only the non-null rows, in array
	/// order.
	/// </summary>
	public List<boxprobitem> list;
	public boxprobconfig()
	{

	}

	public override IJsonNode Serialized()
	{
		JsonNode_Object jb = new JsonNode_Object();
		if (list != null)
		{
			JsonNode_Array ja = new JsonNode_Array();
			foreach (boxprobitem item in list)
			{
				ja.Add(item != null ? item.Serialized() : jsonNull());
			}
			jb["list"] = ja;
		}
		else
		{
			jb["list"] = jsonNull();
		}
		return jb;
	}

	public override void Unserialized(IJsonNode json)
	{
		JsonNode_Object jb = (JsonNode_Object)json;
		if (jb.ContainsKey("list") && !jb["list"].IsNull())
		{
			JsonNode_Array ja = (JsonNode_Array)jb["list"];
			this.list = new List<boxprobitem>();
			foreach (IJsonNode jt in ja)
			{
				if (!jt.IsNull())
				{
					boxprobitem item = new boxprobitem();
					item.Unserialized((JsonNode_Object)jt);
					this.list.Add(item);
				}
			}
		}
	}
}

/// <summary>
/// Eight int columns. Each is read independently, so a row missing some keys keeps zeros in those
/// fields on a fresh item.
/// </summary>
public class boxprobitem : VoBase
{
	public int boxid;
	public int mod;
	public int enj;
	public int pai1;
	public int pai2;
	public int tire1;
	public int tire2;
	public int tire3;
	public boxprobitem()
	{

	}

	/// <summary>
	/// All eight columns are always written, so output rows have a uniform shape even when some
	/// values are 0.
	/// </summary>
	public override IJsonNode Serialized()
	{
		JsonNode_Object jb = new JsonNode_Object();
		jb["boxid"] = new JsonNode_ValueNumber(boxid);
		jb["mod"] = new JsonNode_ValueNumber(mod);
		jb["enj"] = new JsonNode_ValueNumber(enj);
		jb["pai1"] = new JsonNode_ValueNumber(pai1);
		jb["pai2"] = new JsonNode_ValueNumber(pai2);
		jb["tire1"] = new JsonNode_ValueNumber(tire1);
		jb["tire2"] = new JsonNode_ValueNumber(tire2);
		jb["tire3"] = new JsonNode_ValueNumber(tire3);
		return jb;
	}

	public override void Unserialized(IJsonNode json)
	{
		JsonNode_Object jb = (JsonNode_Object)json;
		if (jb.ContainsKey("boxid") && !jb["boxid"].IsNull())
		{
			boxid = (JsonNode_ValueNumber)jb["boxid"];
		}
		if (jb.ContainsKey("mod") && !jb["mod"].IsNull())
		{
			mod = (JsonNode_ValueNumber)jb["mod"];
		}
		if (jb.ContainsKey("enj") && !jb["enj"].IsNull())
		{
			enj = (JsonNode_ValueNumber)jb["enj"];
		}
		if (jb.ContainsKey("pai1") && !jb["pai1"].IsNull())
		{
			pai1 = (JsonNode_ValueNumber)jb["pai1"];
		}
		if (jb.ContainsKey("pai2") && !jb["pai2"].IsNull())
		{
			pai2 = (JsonNode_ValueNumber)jb["pai2"];
		}
		if (jb.ContainsKey("tire1") && !jb["tire1"].IsNull())
		{
			tire1 = (JsonNode_ValueNumber)jb["tire1"];
		}
		if (jb.ContainsKey("tire2") && !jb["tire2"].IsNull())
		{
			tire2 = (JsonNode_ValueNumber)jb["tire2"];
		}
		if (jb.ContainsKey("tire3") && !jb["tire3"].IsNull())
		{
			tire3 = (JsonNode_ValueNumber)jb["tire3"];
		}
	}
}

#endregion

#region caseboxconfig

/// <summary>
/// Holds caseboxitem rows under "list", using the same container pattern as the classes above.
/// </summary>
public class caseboxconfig : VoBase
{
	public List<caseboxitem> list;
	public caseboxconfig()
	{

	}

	public override IJsonNode Serialized()
	{
		JsonNode_Object jb = new JsonNode_Object();
		if (list != null)
		{
			JsonNode_Array ja = new JsonNode_Array();
			foreach (caseboxitem item in list)
			{
				ja.Add(item != null ? item.Serialized() : jsonNull());
			}
			jb["list"] = ja;
		}
		else
		{
			jb["list"] = jsonNull();
		}
		return jb;
	}

	public override void Unserialized(IJsonNode json)
	{
		JsonNode_Object jb = (JsonNode_Object)json;
		if (jb.ContainsKey("list") && !jb["list"].IsNull())
		{
			JsonNode_Array ja = (JsonNode_Array)jb["list"];
			this.list = new List<caseboxitem>();
			foreach (IJsonNode jt in ja)
			{
				if (!jt.IsNull())
				{
					caseboxitem item = new caseboxitem();
					item.Unserialized((JsonNode_Object)jt);
					this.list.Add(item);
				}
			}
		}
	}
}

/// <summary>
/// One row per caseid with two int values. Nothing here checks their range or how they relate to
/// each other.
/// </summary>
public class caseboxitem : VoBase
{


	public int caseid;
	public int box1prob;
	public int box2prob;
	public caseboxitem()
	{

	}

	public override IJsonNode Serialized()
	{
		JsonNode_Object jb = new JsonNode_Object();
		jb["caseid"] = new JsonNode_ValueNumber(caseid);
		jb["box1prob"] = new JsonNode_ValueNumber(box1prob);
		jb["box2prob"] = new JsonNode_ValueNumber(box2prob);
		return jb;
	}

	/// <summary>
	/// As in the other items, the object cast throws for a non-object node, and any field whose key
	/// is absent keeps its prior value.
	/// </summary>
	public override void Unserialized(IJsonNode json)
	{
		JsonNode_Object jb = (JsonNode_Object)json;
		if (jb.ContainsKey("caseid") && !jb["caseid"].IsNull())
		{
			caseid = (JsonNode_ValueNumber)jb["caseid"];
		}
		if (jb.ContainsKey("box1prob") && !jb["box1prob"].IsNull())
		{
			box1prob = (JsonNode_ValueNumber)jb["box1prob"];
		}
		if (jb.ContainsKey("box2prob") && !jb["box2prob"].IsNull())
		{
			box2prob = (JsonNode_ValueNumber)jb["box2prob"];
		}
	}
}

#endregion
