/*
 * Checks the JSON tables the game reads. Each table class must read a sample and write back
 * exactly the same text. Tables backed by arrays and tables backed by lists treat null entries
 * differently, and absent or null values leave fields untouched. The tables shipped with the game
 * must load with the contents the design expects. Samples are written with single quotes and
 * turned into JSON by J before they are read and compared, and Rewritten does one read and one
 * write through a fresh table.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class DataTests : GameTest
{
    // JSON written with ' for ".
    static string J(string json)
    {
        // Every apostrophe becomes a double quote, so a sample cannot hold a literal apostrophe,
        // and \' in a sample becomes the escaped quote \".
        return json.Replace('\'', '"');
    }

    // Reads the table from the JSON and writes it back.
    static string Rewritten<T>(string json) where T : VoBase, new()
    {
        var table = new T();
        table.Unserialized(J(json));
        // The written JSON is compared as text, so key order and the way numbers are written must
        // both match the sample.
        return table.Serialized().ToString();
    }

    // Every field holds a value of its own, in the order the class writes them, so the text
    // written back is the text read only if each field is read and written under its own key
    // (and reading the written text again gives the same values).
    static void AssertRoundTrip<T>(string json) where T : VoBase, new()
    {
        Assert.Equal(J(json), Rewritten<T>(json));
    }

    [Fact]
    public void EveryTableClassWritesBackWhatItRead()
    {
        AssertRoundTrip<CarConfig>("{'list':[{'id':3,'carid':4,'name':'赛车3','speed':134,'pianyi':11,'huizheng':40,'wdspeed':105,'wdspeedup':12,'upper':108,'pianyisx':16,'pic':'car3','mod_nub':5,'enj_nub':6,'pai_nub':7,'tire_nub':8,'com_price':150,'time_price':90}]}");
        AssertRoundTrip<LanguageConfig>("{'list':[{'id':2,'key':'allcar','str':'所有车辆已合成'}]}");
        AssertRoundTrip<MinganConfig>("{'list':[{'id':4,'str':'混蛋'}]}");
        AssertRoundTrip<MainMapConfig>("{'list':[{'list':[{'PosX':-1.4,'PosY':0.5,'PosZ':3.4,'AngleX':10,'AngleY':270,'AngleZ':5,'ResIndex':9}],'index':3,'bgtype':2,"
            + "'abslist':[{'PosX':-2.4,'PosY':0.25,'PosZ':1,'AngleX':1,'AngleY':90,'AngleZ':2,'ResIndex':3}],'decoratelist':[{'PosX':1.3,'PosY':0.1,'PosZ':2,'AngleX':3,'AngleY':180,'AngleZ':4,'ResIndex':7}]}]}");
        AssertRoundTrip<MapPropertyConfig>("{'list':[{'id':1,'resid':2,'type':3,'sp_down':4,'map':5,'backdrop':6,'numrange':'1#4','aicount':7,'coin':10,'aispeed':'300#80#120'}]}");
        // The map string holds JSON of its own, and after J its quotes are escaped, so it
        // round-trips as one string value.
        AssertRoundTrip<MainExcTextList>("{'list':[{'id':7,'mapstr':'{\\'list\\':[{\\'ResIndex\\':9}]}','bgtype':2}]}");
        // The save writes its fields flat with no list wrapper and keeps LeaveTime as a string.
        AssertRoundTrip<UsePlayConfig>("{'Name':'me','CaseIndex':5,'CarIndex':3,'MaxCarIndex':4,'LeaveTime':'1700000000','Coin':250,'addcartime':30,"
            + "'CurBody0':1,'CurBody1':2,'CurBody2':6,'CurBody3':7,'GoodBoxNub':8,'GeneralBoxNub':9,'FlyBoxTime':120}");
        AssertRoundTrip<AiConfig>("{'list':[{'name':'闪电侠'}]}");
        AssertRoundTrip<boxprobconfig>("{'list':[{'boxid':1,'mod':10,'enj':11,'pai1':20,'pai2':12,'tire1':21,'tire2':22,'tire3':13}]}");
        AssertRoundTrip<caseboxconfig>("{'list':[{'caseid':3,'box1prob':88,'box2prob':12}]}");
        // Fractions such as 2.5 and 0.75 must be written back in the same form for the text to
        // match.
        AssertRoundTrip<BufConfig>("{'list':[{'BufId':2,'NeedTime':2.5,'UseTime':0.75}]}");
        AssertRoundTrip<SponsorConfig>("{'list':[{'id':1,'scxid':2,'type':3,'nub':4,'cost':'5#100'}]}");
        AssertRoundTrip<ramcarconfig>("{'list':[{'id':1,'carid':2,'str':'car2','type':3}]}");
        AssertRoundTrip<SuffixConfig>("{'list':[{'index':'01'}]}");
    }

    [Fact]
    public void ArrayTablesKeepNullSlotsAndListTablesDropThem()
    {
        // CarConfig, MapPropertyConfig and SuffixConfig write a null entry back as null, while the
        // other tables skip it, so their output starts straight with the first object.
        string kept = J("{'list':[null,{");
        Assert.StartsWith(kept, Rewritten<CarConfig>("{'list':[null,{}]}"));
        Assert.StartsWith(kept, Rewritten<MapPropertyConfig>("{'list':[null,{}]}"));
        Assert.StartsWith(kept, Rewritten<SuffixConfig>("{'list':[null,{}]}"));

        string dropped = J("{'list':[{");
        Assert.StartsWith(dropped, Rewritten<LanguageConfig>("{'list':[null,{}]}"));
        Assert.StartsWith(dropped, Rewritten<MinganConfig>("{'list':[null,{}]}"));
        Assert.StartsWith(dropped, Rewritten<MainMapConfig>("{'list':[null,{}]}"));
        Assert.StartsWith(dropped, Rewritten<MainExcTextList>("{'list':[null,{}]}"));
        Assert.StartsWith(dropped, Rewritten<AiConfig>("{'list':[null,{}]}"));
        Assert.StartsWith(dropped, Rewritten<boxprobconfig>("{'list':[null,{}]}"));
        Assert.StartsWith(dropped, Rewritten<caseboxconfig>("{'list':[null,{}]}"));
        Assert.StartsWith(dropped, Rewritten<BufConfig>("{'list':[null,{}]}"));
        Assert.StartsWith(dropped, Rewritten<SponsorConfig>("{'list':[null,{}]}"));
        Assert.StartsWith(dropped, Rewritten<ramcarconfig>("{'list':[null,{}]}"));
        // Null entries in the three lists of a map item vanish, and the absent index and bgtype
        // are written back as 0.
        Assert.Equal(J("{'list':[],'index':0,'bgtype':0,'abslist':[],'decoratelist':[]}"),
            Rewritten<MapItemConfig>("{'list':[null],'abslist':[null],'decoratelist':[null]}"));
    }

    [Fact]
    public void MissingNullOrEmptyInputLeavesFieldsAsTheyWere()
    {
        var save = new UsePlayConfig { Name = "me", Coin = 3, FlyBoxTime = 5 };
        // A null value keeps the old field, and so does an absent key, while CaseIndex shows that
        // a present value is still read. The empty string changes nothing.
        save.Unserialized(J("{'Name':null,'Coin':null,'CaseIndex':4}"));
        save.Unserialized(string.Empty);
        Assert.Equal("me", save.Name);
        Assert.Equal(3, save.Coin);
        Assert.Equal(5, save.FlyBoxTime);
        Assert.Equal(4, save.CaseIndex);

        var names = new AiConfig { list = new List<AiName> { new AiName { name = "a" } } };
        // A null list keeps the existing one, and a table that was never filled writes its list as
        // null.
        names.Unserialized(J("{'list':null}"));
        Assert.Equal("a", Assert.Single(names.list).name);
        Assert.Equal(J("{'list':null}"), new CarConfig().Serialized().ToString());
    }

    [Fact]
    public void ShippedTablesLoadWithTheDesignedContents()
    {
        ConfigManager.Init();
        // Cars are keyed 1 to 27 by their own carid, each box's seven part chances add up to 100,
        // and levels 1 to 50 all have a box entry.
        Assert.Equal(Enumerable.Range(1, 27), ConfigManager.ClientCarConfig.Keys.OrderBy(k => k));
        Assert.All(ConfigManager.ClientCarConfig, car =>
        {
            Assert.Equal(car.Key, car.Value.carid);
            Assert.True(car.Value.huizheng > 15);
        });
        Assert.Equal(new[] { 1, 2 }, ConfigManager.BoxProbConfig.Keys.OrderBy(k => k));
        Assert.All(ConfigManager.BoxProbConfig.Values, box =>
            Assert.Equal(100, box.mod + box.enj + box.pai1 + box.pai2 + box.tire1 + box.tire2 + box.tire3));
        Assert.Equal("广告播放失败", ConfigManager.ClientLanguageConfig[3].str);
        Assert.All(Enumerable.Range(1, 50), level => Assert.True(ConfigManager.CaseBoxProbConfig.ContainsKey(level)));
        Assert.True(ConfigManager.CurAiConfig.list.Count > 5);
    }

    [Fact]
    public void EveryLevelHasItsSettingsAndAMapEndingInTheFinishPiece()
    {
        ConfigManager.InitCorResConfig();
        MapPropertyItem[] levels = ConfigManager.ClientCorresResList.list;
        // Level ids run 1 to 50 in order, and each level's map is looked up by that level and ends
        // with a piece of ResIndex 9.
        Assert.Equal(Enumerable.Range(1, 50), levels.Select(level => level.id));
        Assert.All(levels, level =>
        {
            Assert.InRange(level.aicount, 2, 5);
            Assert.Equal("1#4", level.numrange);
            Assert.Equal(3, level.aispeed.Split('#').Length);
        });
        for (int level = 1; level <= 50; level++)
        {
            MapItemConfig map = ConfigManager.InitMainMapConfig(level)[level];
            Assert.Equal(level, map.index);
            Assert.Equal(9, map.list.Last().ResIndex);
        }
    }

    [Fact]
    public void SensitiveWordTableKeepsARepeatedWordOnceWithTheFirstId()
    {
        ConfigManager.InitMinganConfig();
        // The keys come back in this order with the repeated word once, and its entry keeps the id
        // of its first appearance, 1.
        Assert.Equal(new[] { "傻瓜", "笨蛋", "混蛋" }, ConfigManager.ClientMinganConfig.Keys);
        Assert.Equal(1, ConfigManager.ClientMinganConfig["傻瓜"].id);
    }
}
