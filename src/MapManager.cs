/*
 * Builds a race level from track pieces, obstacles and decorations loaded from Resources, and sums
 * a value per piece in MainMapNub. BuildItem places one piece in one of two ways: against the
 * previous chained piece's "End" child, with a yaw turned by that piece's type, or at the
 * transform saved in its config. Either way it adds a value for the type. AsyncLoadCase clears the
 * old map and builds the new pieces one per frame, recording each piece's value in
 * PeopleController's CollisionListDic under the piece's name. It then adds obstacles and
 * decorations and hands off to the AI, the player and the UI.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class MapManager : MonoBehaviour
{
    /// <summary>
    /// Backing field for Self; BuildItem adds to MainMapNub through this field directly rather than
    /// through Self.
    /// </summary>
    static MapManager self;
    /// <summary>
    /// Creates a new object named "MapManager" with this component when none is set; later reads
    /// return that same instance.
    /// </summary>
    public static MapManager Self
    {
        get
        {
            if (self == null)
            {
                GameObject go = new GameObject();
                go.name = "MapManager";
                self = go.AddComponent<MapManager>();
            }

            return self;
        }
    }

    /// <summary>
    /// Last piece placed in chained mode; the next chained piece starts at its "End" child.
    /// AsyncLoadCase resets it to null, and config placement never sets it.
    /// </summary>
    BuildItem BeginPos;
    /// <summary>
    /// Reset to 0 for each level; each piece adds between 0 and 8 according to its type.
    /// </summary>
    public int MainMapNub;//计数一个map到终点的总误差
    /// <summary>
    /// Holds a placed piece's transform and resource index; its constructor does the placement and
    /// the MainMapNub bookkeeping.
    /// </summary>
    public class BuildItem
    {
        public Transform CurTs;
        public int curresindex;

        public BuildItem(Transform ts, int resindex, bool loadAll, BuildConfigItem config = null)
        {
            CurTs = ts;
            curresindex = resindex;
            // Chained mode: position and yaw come from the previous piece, and the value added
            // depends on that previous piece's index, not on this one's.
            if (!loadAll)
            {
                if (Self.BeginPos == null)
                {
                    // The first chained piece sits at the origin and keeps its own rotation.
                    ts.position = Vector3.zero;
                }
                else
                {
                    //记录点首尾相连
                    ts.position = Self.BeginPos.CurTs.Find("End").position;
                    // Yaw is set relative to the previous piece, while this piece keeps its own x
                    // and z angles.
                    int prevResIndex = Self.BeginPos.curresindex;
                    Debug.LogError(MapManager.self.MainMapNub);
                    //记录等同直路和弯
                    if (prevResIndex == 0)
                    {
                        // Even indices 0, 2, 4 and 6 (the Edit#L entries of ResNameList) turn by
                        // -90 to -360 degrees and add 2, 4, 6 or 8. After a piece with index 2 at
                        // yaw 30, this piece gets yaw 30 - 180 and the total grows by 4.
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y - 90f, ts.eulerAngles.z);
                        MapManager.self.MainMapNub += 2;
                    }
                    else if (prevResIndex == 2)
                    {
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y - 180f, ts.eulerAngles.z);
                        MapManager.self.MainMapNub += 4;
                    }
                    else if (prevResIndex == 4)
                    {
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y - 270f, ts.eulerAngles.z);
                        MapManager.self.MainMapNub += 6;
                    }
                    else if (prevResIndex == 6)
                    {
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y - 360f, ts.eulerAngles.z);
                        MapManager.self.MainMapNub += 8;
                    }
                    //================================================
                    else if (prevResIndex == 1)
                    {
                        // Odd indices 1, 3, 5 and 7 (the Edit#R entries) turn by the same steps in
                        // the positive direction, with the same additions.
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y + 90f, ts.eulerAngles.z);
                        MapManager.self.MainMapNub += 2;
                    }
                    else if (prevResIndex == 3)
                    {
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y + 180f, ts.eulerAngles.z);
                        MapManager.self.MainMapNub += 4;
                    }
                    else if (prevResIndex == 5)
                    {
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y + 270f, ts.eulerAngles.z);
                        MapManager.self.MainMapNub += 6;
                    }
                    else if (prevResIndex == 7)
                    {
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y + 360f, ts.eulerAngles.z);
                        MapManager.self.MainMapNub += 8;
                    }
                    //==================================================
                    else if (prevResIndex == 8)
                    {
                        // Indices 8 to 15 keep the previous yaw; 9 adds nothing, 8 and 10 add 1,
                        // and 11 to 15 add 2.
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y, ts.eulerAngles.z);
                        MapManager.self.MainMapNub += 1;
                    }
                    else if (prevResIndex == 9)
                    {
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y, ts.eulerAngles.z);
                    }
                    else if (prevResIndex == 10)
                    {
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y, ts.eulerAngles.z);
                        MapManager.self.MainMapNub += 1;
                    }
                    else if (prevResIndex == 11)
                    {
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y, ts.eulerAngles.z);
                        MapManager.self.MainMapNub += 2;
                    }
                    else if (prevResIndex == 12)
                    {
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y, ts.eulerAngles.z);
                        MapManager.self.MainMapNub += 2;
                    }
                    else if (prevResIndex == 13)
                    {
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y, ts.eulerAngles.z);
                        MapManager.self.MainMapNub += 2;
                    }
                    else if (prevResIndex == 14)
                    {
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y, ts.eulerAngles.z);
                        MapManager.self.MainMapNub += 2;
                    }
                    else if (prevResIndex == 15)
                    {
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y, ts.eulerAngles.z);
                        MapManager.self.MainMapNub += 2;
                    }
                }

                // Only chained pieces become the anchor for the next piece.
                Self.BeginPos = this;
            }
            else
            {
                // Config mode: the saved world position and angles are used as they are.
                ts.position = new Vector3(config.PosX, config.PosY, config.PosZ);
                ts.eulerAngles = new Vector3(config.AngleX, config.AngleY, config.AngleZ);
                // Same additions as the chained table, but keyed by this piece's own index: a
                // piece with index 4 adds 6, and one with index 9 adds nothing.
                if (resindex == 0)
                {
                    MapManager.self.MainMapNub += 2;
                }
                else if (resindex == 2)
                {
                    MapManager.self.MainMapNub += 4;
                }
                else if (resindex == 4)
                {
                    MapManager.self.MainMapNub += 6;
                }
                else if (resindex == 6)
                {
                    MapManager.self.MainMapNub += 8;
                }
                //================================================
                else if (resindex == 1)
                {
                    MapManager.self.MainMapNub += 2;
                }
                else if (resindex == 3)
                {
                    MapManager.self.MainMapNub += 4;
                }
                else if (resindex == 5)
                {
                    MapManager.self.MainMapNub += 6;
                }
                else if (resindex == 7)
                {
                    MapManager.self.MainMapNub += 8;
                }
                //==================================================
                else if (resindex == 8)
                {
                    MapManager.self.MainMapNub += 1;
                }
                else if (resindex == 9)
                {
                }
                else if (resindex == 10)
                {
                    MapManager.self.MainMapNub += 1;
                }
                else if (resindex == 11)
                {
                    MapManager.self.MainMapNub += 2;
                }
                else if (resindex == 12)
                {
                    MapManager.self.MainMapNub += 2;
                }
                else if (resindex == 13)
                {
                    MapManager.self.MainMapNub += 2;
                }
                else if (resindex == 14)
                {
                    MapManager.self.MainMapNub += 2;
                }
                else if (resindex == 15)
                {
                    MapManager.self.MainMapNub += 2;
                }
            }
        }
    }
    /// <summary>
    /// Indexed by a piece's ResIndex; the order has to match BuildItem's tables, where the even and
    /// odd indices below 8 are the left and right turns.
    /// </summary>
    readonly string[] ResNameList = { "EditModel/Edit#L#90","EditModel/Edit#R#90","EditModel/Edit#L#180","EditModel/Edit#R#180","EditModel/Edit#L#270", "EditModel/Edit#R#270", "EditModel/Edit#L#360",
        "EditModel/Edit#R#360","EditModel/Edit#FangKuai","EditModel/Edit#ZhongDian","EditModel/Edit#Ao","EditModel/Edit#JumpOne","EditModel/Edit#JumpTwo",
        "EditModel/Edit#JumpThree","EditModel/Edit#JumpFour"};

    /// <summary>
    /// Parallel to ResNameList, with one display name per index.
    /// </summary>
    readonly string[] ResNameListChinese = { "左90","右90","左180", "右180" ,"左270", "右270",
        "左360", "右360" , "方块","终点","凹","跳台","半跳","凸","凹凸" };

    /// <summary>
    /// Indexed by an obstacle's ResIndex minus 1.
    /// </summary>
    string[] absNameList = { "EditModel/Obs#JianSu", "EditModel/Obs#JiaSu", "EditModel/Obs#Jinbi", "EditModel/Obs#TiaoTai", "EditModel/Obs#Body" };

    /// <summary>
    /// Holds everything the last AsyncLoadCase created, so the next call can destroy it.
    /// </summary>
    List<BuildItem> CurBuildList = new List<BuildItem>();

    List<GameObject> absList = new List<GameObject>();

    List<GameObject> decorateList = new List<GameObject>();

    int lastindex = -1;

    /// <summary>
    /// 加载关卡: clears the last race's map, builds the level's pieces, obstacles and decorations
    /// from its bank, then the opponents and the player's car, and opens the guide or the race.
    /// </summary>
    public IEnumerator AsyncLoadCase(int caseindex)
    {
        // Old pieces, obstacles and decorations are destroyed before the lists are cleared, so
        // nothing from the previous level stays in the scene.
        for (int i = 0; i < CurBuildList.Count; i++)
        {
            Destroy(CurBuildList[i].CurTs.gameObject);
        }
        for (int i = 0; i < absList.Count; i++)
        {
            Destroy(absList[i]);
        }
        for (int i = 0; i < decorateList.Count; i++)
        {
            Destroy(decorateList[i]);
        }
        CurBuildList.Clear();
        absList.Clear();
        decorateList.Clear();
        // BeginPos and MainMapNub restart so the new level's totals begin at 0.
        BeginPos = null;
        MainMapNub = 0;
        // Cleared so that no piece names from the previous level keep their values.
        PeopleController.Self.CollisionListDic.Clear();
        lastindex = caseindex;

        // InitMainMapConfig is called with the level, and its result is indexed by that same
        // level.
        MapItemConfig config = ConfigManager.InitMainMapConfig(caseindex)[caseindex];
        for (int i = 0; i < config.list.Count; i++)
        {
            GameObject go = Instantiate((GameObject)Resources.Load(ResNameList[config.list[i].ResIndex]));
            // Parented under this object before BuildItem sets its world transform.
            go.transform.SetParent(transform);
            // Named by its place in the list; its progress value is what it adds to MainMapNub.
            go.name = i.ToString();
            // A piece's value is how much MainMapNub grows across its BuildItem: a total of 10
            // before a piece with ResIndex 2 becomes 14, so its entry is 4.
            int lastnub = MainMapNub;
            // loadAll is true, so each piece takes the transform saved in its config rather than
            // chaining.
            CurBuildList.Add(new BuildItem(go.transform, config.list[i].ResIndex, true, config.list[i]));
            PeopleController.Self.CollisionListDic[go.name] = MainMapNub - lastnub;
            // One piece is built per frame, so a level of 40 pieces takes at least 40 frames.
            yield return null;
        }
        // The finish gives 10 per racer and drops by 10 for each finisher, so every finisher gains.
        for (int i = 0; i < ConfigManager.ClientCorresResList.list.Length; i++)
        {
            // Looks up this level's racer count. If several entries match, the last one wins; if
            // none match, "End" is left unset. With aicount 3 the entry is (3 + 1) * 10 = 40.
            if (ConfigManager.ClientCorresResList.list[i].id == caseindex)
            {
                PeopleController.Self.CollisionListDic["End"] = (ConfigManager.ClientCorresResList.list[i].aicount + 1) * 10;
            }
        }

        // Obstacles are saved with the editor's 1-based numbers.
        if (config.abslist != null)
        {
            for (int i = 0; i < config.abslist.Count; i++)
            {
                // An obstacle ResIndex of 1 loads "EditModel/Obs#JianSu".
                absList.Add(PlaceItem(absNameList[config.abslist[i].ResIndex - 1], config.abslist[i]));
            }
        }
        if (config.decoratelist != null)
        {
            for (int i = 0; i < config.decoratelist.Count; i++)
            {
                // Decorations are loaded by number: ResIndex 3 loads "DecorateRes/Body3".
                decorateList.Add(PlaceItem("DecorateRes/Body" + config.decoratelist[i].ResIndex, config.decoratelist[i]));
            }
        }
        // One more frame passes before the race objects are started.
        yield return null;

        // The floor comes on first, then the AI and the player's properties are set up, and only
        // then is the loading screen hidden.
        GameManager.Self.Bg.SetActive(true);
        AiManager.Self.LoadAiCase();
        PeopleController.Self.InitProperty();
        UiLoading.Self.Hide();
        // The guide shows until its button has been pressed once.
        if (!PlayerPrefs.HasKey("Guide"))
        {
            UiGuide.Self.SetShow();
        }
        else
        {
            UiGame.Self.SetShow();
        }
    }

    /// <summary>
    /// Instantiates the prefab at path under this object with the saved world position and angles.
    /// It returns the object so the caller can track it and destroy it later.
    /// </summary>
    GameObject PlaceItem(string path, BuildConfigItem config)
    {
        GameObject go = Instantiate((GameObject)Resources.Load(path));
        go.transform.SetParent(transform);
        go.transform.position = new Vector3(config.PosX, config.PosY, config.PosZ);
        go.transform.eulerAngles = new Vector3(config.AngleX, config.AngleY, config.AngleZ);
        return go;
    }
}
