/*
 * Keeps the game's loaded configuration in static fields and fills them by parsing text resources
 * under MapConfig through the VoBase classes. Init loads the language, car, AI and two box
 * probability tables. The Mingan table, the map offsets and the main maps load only when
 * InitMinganConfig, InitCorResConfig and InitMainMapConfig are called. The coin and box helpers
 * change counts on CurPlayerConfig and then ask GameManager to refresh, so CurPlayerConfig must be
 * set before they run.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class ConfigManager
{
    /// <summary>
    /// 主体地图配置
    /// </summary>
    public static Dictionary<int, MapItemConfig> ClientMainMapConfig;

    /// <summary>
    /// 赛车资料配置
    /// </summary>
    public static Dictionary<int, CarItemConfig> ClientCarConfig;

    /// <summary>
    /// 地图偏移量
    /// </summary>
    public static MapPropertyConfig ClientCorresResList;

    /// <summary>
    /// 玩家自己属性
    /// </summary>
    public static UsePlayConfig CurPlayerConfig;

    /// <summary>
    /// 对手属性
    /// </summary>
    public static AiConfig CurAiConfig;

    /// <summary>
    /// 文字配置
    /// </summary>
    public static Dictionary<int, LanguageItem> ClientLanguageConfig;

    /// <summary>
    /// 敏感词
    /// </summary>
    public static Dictionary<string, MinganItem> ClientMinganConfig;
    /// <summary>
    /// Map resource bucket that InitMainMapConfig loaded last. The value -1 means no map file has
    /// been parsed yet.
    /// </summary>
    public static int ResConfigIndex = -1;

    /// <summary>
    /// 箱子开出概率的概率
    /// </summary>
    public static Dictionary<int, boxprobitem> BoxProbConfig;


    /// <summary>
    /// Filled by InitCaseBoxProbconfig and keyed by each item's caseid.
    /// </summary>
    public static Dictionary<int, caseboxitem> CaseBoxProbConfig;

    /// <summary>
    /// 加载
    /// </summary>
    public static void Init()
    {
        // Each loader replaces its field with a new object, so references taken before Init keep
        // the old data.
        InitLanguageConfig();
        InitCarConfig();
        InitCurAiConfig();
        InitBoxProbconfig();
        InitCaseBoxProbconfig();
    }

    /// <summary>
    /// 改变金币数量
    /// </summary>
    public static void UpdateCoin(int nub, bool isadd)
    {
        // Coin moves by nub with no bounds check. For example, Coin 100 with nub 150 and isadd
        // false gives -50.
        if (isadd)
        {
            CurPlayerConfig.Coin += nub;
        }
        else
        {
            CurPlayerConfig.Coin -= nub;
        }

        GameManager.Self.UpdateGold();
    }

    //宝箱开出道具概率
    public static void InitBoxProbconfig() {
        boxprobconfig jl = new boxprobconfig();
        // Items are keyed by boxid, so a repeated boxid in the boxbody resource makes
        // Dictionary.Add throw.
        jl.Unserialized(BaseManage<ToolManager>.Self.GetResourcesText("MapConfig/boxbody"));
        BoxProbConfig = new Dictionary<int, boxprobitem>();
        for (int i = 0; i < jl.list.Count; i++)
        {
            BoxProbConfig.Add(jl.list[i].boxid, jl.list[i]);
        }
    }
        
    //道具箱子 nub 数量
    public static void AddGoodBox(int nub,bool isadd) {
        if (isadd)
        {
            CurPlayerConfig.GoodBoxNub += nub;
        }
        else {
            CurPlayerConfig.GoodBoxNub -= nub;
        }

        // The refresh is requested after the count changes, so GameManager reads the new value.
        GameManager.Self.UpdateBoxNub();
    }

    //普通箱子nub
    public static void AddGeneralBox(int nub, bool isadd) {
        if (isadd)
        {
            CurPlayerConfig.GeneralBoxNub += nub;
        }
        else
        {
            CurPlayerConfig.GeneralBoxNub -= nub;
        }

        GameManager.Self.UpdateBoxNub();
    }



    public static void InitCaseBoxProbconfig()
    {
        caseboxconfig ls = new caseboxconfig();
        ls.Unserialized(BaseManage<ToolManager>.Self.GetResourcesText("MapConfig/casebox"));
        CaseBoxProbConfig = new Dictionary<int, caseboxitem>();
        for (int i = 0; i < ls.list.Count; i++)
        {
            // A repeated caseid in the casebox resource throws here.
            CaseBoxProbConfig.Add(ls.list[i].caseid, ls.list[i]);

        }
    }
    /// <summary>
    /// 文字配置
    /// </summary>
    public static void InitLanguageConfig()
    {
        ClientLanguageConfig = new Dictionary<int, LanguageItem>();
        LanguageConfig ls = new LanguageConfig();
        ls.Unserialized(BaseManage<ToolManager>.Self.GetResourcesText("MapConfig/languageconfig"));
        for (int i = 0; i < ls.list.Count; i++)
        {
            ClientLanguageConfig.Add(ls.list[i].id, ls.list[i]);
        }
    }


    /// <summary>
    /// 敏感词
    /// </summary>
    public static void InitMinganConfig()
    {
        ClientMinganConfig = new Dictionary<string, MinganItem>();
        MinganConfig mg = new MinganConfig();
        mg.Unserialized(BaseManage<ToolManager>.Self.GetResourcesText("MapConfig/configmingan"));
        for (int i = 0; i < mg.list.Count; i++)
        {
            // Unlike the other loaders, this one tolerates repeated str values. The first entry
            // with a given str is kept and later ones are dropped.
            if (!ClientMinganConfig.ContainsKey(mg.list[i].str))
            {
                ClientMinganConfig.Add(mg.list[i].str,mg.list[i]);
            }
        }
    }

    /// <summary>
    /// 第二种包初始化地图
    /// </summary>
    public static Dictionary<int, MapItemConfig> InitMainMapConfig(int curcase)
    {
        // The bucket is (curcase - 1) / 10 + 1 using integer division. Cases 1 to 10 give 1 and
        // cases 11 to 20 give 2, and case 0 also gives 1 because division truncates toward zero. A
        // matching bucket returns the cached dictionary without reading anything.
        if (ResConfigIndex == (curcase - 1) / 10 + 1)
        {
            return ClientMainMapConfig;
        }
        else
        {
            ResConfigIndex = (curcase - 1) / 10 + 1;
            // Buckets above 5 are clamped. Case 60 computes 6 and loads mapres5.
            if (ResConfigIndex > 5)
            {
                ResConfigIndex = 5;
            }
        }
        MainExcTextList bank = new MainExcTextList();
        bank.Unserialized(BaseManage<ToolManager>.Self.GetResourcesText("MapConfig/mapres" + ResConfigIndex));
        ClientMainMapConfig = new Dictionary<int, MapItemConfig>();
        for (int i = 0; i < bank.list.Count; i++)
        {
            MapItemConfig it = new MapItemConfig();
            // The map body comes from the entry's mapstr. index and bgtype are then overwritten
            // with the entry's id and bgtype, so the list entry wins over any values inside the
            // map text.
            it.Unserialized(bank.list[i].mapstr);
            it.index = bank.list[i].id;
            it.bgtype = bank.list[i].bgtype;
            // Maps are keyed by the entry id, so a repeated id throws.
            ClientMainMapConfig.Add(it.index,it);
        }
        return ClientMainMapConfig;
    }

    /// <summary>
    /// 初始化地图偏移坐标
    /// </summary>
    public static void InitCorResConfig()
    {
        ClientCorresResList = new MapPropertyConfig();
        ClientCorresResList.Unserialized(BaseManage<ToolManager>.Self.GetResourcesText("MapConfig/mapconfig"));
    }

    /// <summary>
    /// 初始化对手属性
    /// </summary>
    public static void InitCurAiConfig()
    {
        CurAiConfig = new AiConfig();
        CurAiConfig.Unserialized(BaseManage<ToolManager>.Self.GetResourcesText("MapConfig/mzb"));
    }



    public static void InitCarConfig()
    {
        CarConfig tcar = new CarConfig();
        tcar.Unserialized(BaseManage<ToolManager>.Self.GetResourcesText("MapConfig/cars"));
        ClientCarConfig = new Dictionary<int, CarItemConfig>();
        for (int i = 0; i < tcar.list.Length; i++)
        {
            // Keyed by CarItemConfig.id. Every slot of tcar.list must hold an item, because the id
            // is read directly.
            ClientCarConfig.Add(tcar.list[i].id, tcar.list[i]);
        }
    }

    /// <summary>
    /// 获得时间戳
    /// </summary>
    /// <returns>The time stamp.</returns>
    /// <param name="bflag">If set to <c>true</c> seconds, otherwise milliseconds.</param>
    public static long GetTimeStamp(bool bflag = true)
    {
        // Returns seconds or milliseconds since the Unix epoch in UTC. Convert.ToInt64 rounds the
        // fractional value to the nearest whole number instead of truncating, so 1.6 seconds
        // becomes 2.
        System.TimeSpan ts = System.DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0, 0);
        long ret;
        if (bflag)
            ret = System.Convert.ToInt64(ts.TotalSeconds);
        else
            ret = System.Convert.ToInt64(ts.TotalMilliseconds);
        return ret;
    }
}
