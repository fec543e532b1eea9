/*
 * Runs a level editor scene. Awake wires fixed child buttons into several palettes: track pieces,
 * obstacles, decorations, and save, load, clear and undo. Track pieces form a chain. Each new
 * piece is placed at the previous piece's "End" child and turned by an amount chosen from the
 * previous piece's resource index, and BeginPos holds the piece the next one attaches to.
 * Obstacles and decorations are spawned under MapRoot and tracked in their own lists, with their
 * type index kept in the GameObject name. SaveClick flattens the three lists into one
 * MapItemConfig text file, and ReadClick clears the scene and rebuilds one level chosen by number.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;

/// <summary>
/// 编辑器脚本
/// </summary>
public class EditScript : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; the nested button and build classes read labels, lists and BeginPos
    /// through it, so it must be set before any of them is constructed.
    /// </summary>
    public static EditScript Self;
    GameObject Bt_Clone;
    /// <summary>
    /// Parent for every spawned track piece, obstacle and decoration.
    /// </summary>
    Transform MapRoot;
    List<BtItem> BtList = new List<BtItem>();
    /// <summary>
    /// Palette button for one track piece: its label is the Chinese name at the same index, and a
    /// click asks the editor to append that piece to the chain.
    /// </summary>
    public class BtItem
    {
        Button Bt;
        int ResourceIndex;
        public BtItem(Transform ts,int index)
        {
            ResourceIndex = index;
            Bt = ts.GetComponent<Button>();
            Debug.Log(index);
            // Goes through Self, so this constructor only works once Awake has assigned Self.
            ts.Find("Text").GetComponent<Text>().text = Self.ResNameListChinese[index];
            Bt.onClick.AddListener(Bt_Click);
        }
        public void Bt_Click()
        {
            Self.SetMapNext(ResourceIndex);
        }
    }
    /// <summary>
    /// Resources paths for track pieces; the array position is the resource index kept in BuildItem
    /// and in saved files, and BuildItem's turning rule keys on it, so entries must keep their
    /// order.
    /// </summary>
    string[] ResNameList = new string[] { "EditModel/Edit#L#90", "EditModel/Edit#R#90", "EditModel/Edit#L#180", "EditModel/Edit#R#180", "EditModel/Edit#L#270", "EditModel/Edit#R#270",
       "EditModel/Edit#L#360", "EditModel/Edit#R#360", "EditModel/Edit#FangKuai","EditModel/Edit#ZhongDian","EditModel/Edit#Ao",
       "EditModel/Edit#JumpOne","EditModel/Edit#JumpTwo","EditModel/Edit#JumpThree","EditModel/Edit#JumpFour"};
    /// <summary>
    /// Button labels, matched to ResNameList by array position.
    /// </summary>
    string[] ResNameListChinese = new string[] { "左90", "右90", "左180", "右180", "左270", "右270",
       "左360", "右360", "方块","终点","凹",
        "跳台","半跳","凸","凹凸"};
    Button Bt_Save;
    Button Bt_DuQu;
    Button Bt_Shanchu;
    InputField InputPath;
    Button Bt_Rest;
    /// <summary>
    /// Self is assigned first because every BtItem and BtDecorate constructor reads its label
    /// through it; the field arrays are already filled by their initializers at this point.
    /// </summary>
    public void Awake()
    {
        Self = this;
        MapRoot = transform.Find("MapRoot").transform;
        Bt_Clone = transform.Find("Canvas/Grid/Bt").gameObject;
        // The template button itself becomes palette entry 0 and the 14 clones below take indices
        // 1 to 14, giving one button for each of the 15 ResNameList entries.
        BtList.Add(new BtItem(Bt_Clone.transform, 0));
        for (int i = 0; i < 14; i++)
        {
            GameObject AddBt = GameObject.Instantiate(Bt_Clone);
            // SetParent keeps the world transform by default, which can leave an odd local scale
            // under the grid, so the scale is reset to one right after.
            AddBt.transform.SetParent(Bt_Clone.transform.parent);
            AddBt.transform.localScale = Vector3.one;
            BtList.Add(new BtItem(AddBt.transform, i + 1));
        }
        Bt_Save = transform.Find("Canvas/Grid/BtSave").GetComponent<Button>();
        Bt_DuQu = transform.Find("Canvas/Grid/BtDuQu").GetComponent<Button>();
        Bt_Shanchu = transform.Find("Canvas/Grid/BtShanchu").GetComponent<Button>();
        InputPath = transform.Find("Canvas/Grid/InputPath").GetComponent<InputField>();
        Bt_Rest = transform.Find("Canvas/Grid/Bt_Rest").GetComponent<Button>();
        Bt_Save.onClick.AddListener(SaveClick);
        Bt_DuQu.onClick.AddListener(ReadClick);
        Bt_Shanchu.onClick.AddListener(DeleteClick);
        Bt_Rest.onClick.AddListener(RestLastClick);
        Bt_Abs1 = transform.Find("Canvas/Grid/BtAbs1").GetComponent<Button>();
        Bt_Abs2 = transform.Find("Canvas/Grid/BtAbs2").GetComponent<Button>();
        Bt_Abs3 = transform.Find("Canvas/Grid/BtAbs3").GetComponent<Button>();
        Bt_Abs4 = transform.Find("Canvas/Grid/BtAbs4").GetComponent<Button>();
        Bt_Abs5 = transform.Find("Canvas/Grid/BtAbs5").GetComponent<Button>();
        Bt_Abs1.onClick.AddListener(ClickAbs1);
        Bt_Abs2.onClick.AddListener(ClickAbs2);
        Bt_Abs3.onClick.AddListener(ClickAbs3);
        Bt_Abs4.onClick.AddListener(ClickAbs4);
        Bt_Abs5.onClick.AddListener(ClickAbs5);
        // 25 decoration buttons, indices 0 to 24, go into the GridDecorate panel; each index
        // selects both the label in DecorateNameList and the prefab DecorateRes/Body{index}.
        for (int i = 0; i < 25; i++)
        {
            GameObject AddBt = GameObject.Instantiate(Bt_Clone);
            AddBt.transform.SetParent(transform.Find("Canvas/GridDecorate"));
            AddBt.transform.localScale = Vector3.one;
            BtDecorateList.Add(new BtDecorate(AddBt.transform, i));
        }
    }
    string[] DecorateNameList = new string[] { "方形房子", "L形房子", "T形房子", "长方形房子", "小长方形房子",
        "高石头1","高石头2","高石头3","矮胖石头","平顶石头","小石头1","小石头2",
    "长条树","松树","三叉树","圆树","小树","发电风车","风车","采油机","雷达","钟塔","瞭望台","电塔","路牌","路标"};
    /// <summary>
    /// Palette button for one decoration type; a click spawns that decoration under MapRoot and
    /// registers it in DecorateList for saving.
    /// </summary>
    public class BtDecorate
    {
        Button Bt;
        int DecorateIndex = -1;
        public BtDecorate(Transform ts, int index)
        {
            DecorateIndex = index;
            Bt = ts.GetComponent<Button>();
            ts.Find("Text").GetComponent<Text>().text = Self.DecorateNameList[index];
            Bt.onClick.AddListener(Bt_Click);
        }
        public void Bt_Click()
        {
            // Only parent and scale are set, so the decoration appears wherever the prefab's own
            // transform puts it.
            Object prefabs = Resources.Load("DecorateRes/Body" + DecorateIndex);
            GameObject decoration = GameObject.Instantiate(prefabs as GameObject);
            decoration.transform.SetParent(Self.MapRoot);
            decoration.transform.localScale = Vector3.one;
            Self.DecorateList.Add(decoration.transform);
            Debug.Log(Self.DecorateList.Count);
            // The name is the bare index, such as "7", so SaveClick can read the type back with
            // int.Parse.
            decoration.name = DecorateIndex.ToString();
        }
    }

    //这个命名是按实际操作顺序的，那个障碍物其实从面板创建时是无序的，因为可能误触之类的需要删除，只在读的时候按序号顺序存储
    string[] absNameList = new string[] {"EditModel/Obs#JianSu","EditModel/Obs#JiaSu","EditModel/Obs#Jinbi","EditModel/Obs#TiaoTai","EditModel/Obs#Body"};
    // 障碍按钮列表
    private Button Bt_Abs1;
    private Button Bt_Abs2;
    private Button Bt_Abs3;
    private Button Bt_Abs4;
    private Button Bt_Abs5;
    /// <summary>
    /// Pairs a spawned track piece with its resource index. When loadAll is false, the constructor
    /// chains the piece onto BeginPos and then makes it the new BeginPos. When loadAll is true, it
    /// copies a saved transform from config, which must then be non-null.
    /// </summary>
    public class BuildItem
    {

        //当前的transform
        public Transform CurTs;
        //当前对应的资源index
        public int curresindex;
        public BuildItem(Transform ts, int resindex, bool loadAll, BuildConfigItem config = null)
        {
            CurTs = ts;
            curresindex = resindex;
            //如果不是读取关卡，那么创建物体的时候需要放置到正确的位置上
            if (!loadAll)
            {
                //如果这是第一个物体，那么将它放在原点
                if (Self.BeginPos == null)
                {
                    ts.position = Vector3.zero;

                }
                else
                {
                    // The new piece starts at the previous piece's child named "End", so every
                    // track prefab needs such a child.
                    ts.position = Self.BeginPos.CurTs.Find("End").position;
                    int prevResIndex = Self.BeginPos.curresindex;
                    Debug.Log(prevResIndex);
                    // New yaw is the previous piece's yaw adjusted by that piece's index: 0, 2, 4
                    // and 6 subtract 90, 180, 270 and 360; 1, 3, 5 and 7 add them; 8 through 18
                    // keep it unchanged. For example, a previous piece of index 3 at yaw 90 gives
                    // 90 + 180 = 270. Index 0 at yaw 0 gives -90, which Unity reads back as 270.
                    // Pitch and roll come from the new piece itself.
                    if (prevResIndex == 0)
                    {
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y - 90, ts.eulerAngles.z);

                    }
                    else if (prevResIndex == 2)
                    {
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y - 180, ts.eulerAngles.z);

                    }
                    else if (prevResIndex == 4)
                    {
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y - 270, ts.eulerAngles.z);

                    }
                    else if (prevResIndex == 6)
                    {
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y - 360, ts.eulerAngles.z);

                    }
                    else if (prevResIndex == 1)
                    {
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y + 90, ts.eulerAngles.z);

                    }
                    else if (prevResIndex == 3)
                    {
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y + 180, ts.eulerAngles.z);

                    }
                    else if (prevResIndex == 5)
                    {
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y + 270, ts.eulerAngles.z);

                    }
                    else if (prevResIndex == 7)
                    {
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y + 360, ts.eulerAngles.z);

                    }
                    else if (prevResIndex == 8)
                    {
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y, ts.eulerAngles.z);

                    }
                    else if (prevResIndex == 9)
                    {
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y, ts.eulerAngles.z);
                    }
                    else if (prevResIndex == 10)
                    {
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y, ts.eulerAngles.z);
                    }
                    else if (prevResIndex == 11)
                    {
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y, ts.eulerAngles.z);
                    }
                    else if (prevResIndex == 12)
                    {
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y, ts.eulerAngles.z);
                    }
                    else if (prevResIndex == 13)
                    {
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y, ts.eulerAngles.z);
                    }
                    else if (prevResIndex == 14)
                    {
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y, ts.eulerAngles.z);
                    }
                    else if (prevResIndex == 15)
                    {
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y, ts.eulerAngles.z);
                    }
                    else if (prevResIndex == 16)
                    {
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y, ts.eulerAngles.z);
                    }
                    else if (prevResIndex == 17)
                    {
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y, ts.eulerAngles.z);
                    }
                    else if (prevResIndex == 18)
                    {
                        ts.eulerAngles = new Vector3(ts.eulerAngles.x, Self.BeginPos.CurTs.eulerAngles.y, ts.eulerAngles.z);
                    }
                }
                //赋值为最新的物体
                Self.BeginPos = this;
            }
            else
            {
                // Load mode leaves BeginPos untouched; ReadClick sets it explicitly after the last
                // loaded piece.
                ts.position = new Vector3(config.PosX, config.PosY, config.PosZ);
                ts.eulerAngles = new Vector3(config.AngleX, config.AngleY, config.AngleZ);
            }
        }
    }
    /// <summary>
    /// Track pieces in placement order; the last entry is the one BeginPos points to, which
    /// RestLastClick relies on.
    /// </summary>
    List<BuildItem> CurBuildList = new List<BuildItem>();
    /// <summary>
    /// Spawned obstacles, each named "abs1" to "abs5" after its 1-based type.
    /// </summary>
    List<Transform> AbsList = new List<Transform>();

    List<BtDecorate> BtDecorateList = new List<BtDecorate>();
    /// <summary>
    /// Spawned decorations, each named by its decoration index.
    /// </summary>
    List<Transform> DecorateList = new List<Transform>();
    /// <summary>
    /// Anchor for the next placed piece; null means the next piece goes to the world origin with
    /// its prefab rotation.
    /// </summary>
    BuildItem BeginPos = null;

    /// <summary>
    /// Each ClickAbsN spawns absNameList[N-1] under MapRoot at the prefab's own transform and names
    /// it "absN", so SaveClick can recover N by dropping the first three characters.
    /// </summary>
    public void ClickAbs1()
    {
        Object prefabs = Resources.Load(absNameList[0]);
        GameObject abs = GameObject.Instantiate(prefabs as GameObject);
        abs.transform.SetParent(MapRoot);
        abs.transform.localScale = Vector3.one;
        AbsList.Add(abs.transform);
        abs.name = "abs1";
    }

    public void ClickAbs2()
    {
        Object prefabs = Resources.Load(absNameList[1]);
        GameObject abs = GameObject.Instantiate(prefabs as GameObject);
        abs.transform.SetParent(MapRoot);
        abs.transform.localScale = Vector3.one;
        AbsList.Add(abs.transform);
        abs.name = "abs2";
    }
    public void ClickAbs3()
    {
        Object prefabs = Resources.Load(absNameList[2]);
        GameObject abs = GameObject.Instantiate(prefabs as GameObject);
        abs.transform.SetParent(MapRoot);
        abs.transform.localScale = Vector3.one;
        AbsList.Add(abs.transform);
        abs.name = "abs3";
    }
    public void ClickAbs4()
    {
        Object prefabs = Resources.Load(absNameList[3]);
        GameObject abs = GameObject.Instantiate(prefabs as GameObject);
        abs.transform.SetParent(MapRoot);
        abs.transform.localScale = Vector3.one;
        AbsList.Add(abs.transform);
        abs.name = "abs4";
    }
    public void ClickAbs5()
    {
        Object prefabs = Resources.Load(absNameList[4]);
        GameObject abs = GameObject.Instantiate(prefabs as GameObject);
        abs.transform.SetParent(MapRoot);
        abs.transform.localScale = Vector3.one;
        AbsList.Add(abs.transform);
        abs.name = "abs5";
    }
    //撤销上次
    public void RestLastClick()
    {
        // At least two pieces are required, so the first piece can never be undone and there is
        // always a previous entry to become the new anchor.
        if (CurBuildList.Count < 2)
        {
            return;
        }
        //删除最后一个
        GameObject.Destroy(BeginPos.CurTs.gameObject);
        BeginPos = null;
        CurBuildList.RemoveAt(CurBuildList.Count - 1);
        // The new last entry becomes the anchor, so the next placed piece attaches to its "End".
        BeginPos = CurBuildList[CurBuildList.Count - 1];

    }

    //保存按钮
    public void SaveClick()
    {
        // Track pieces are saved whatever their active state; obstacles and decorations are saved
        // only while activeSelf is true.
        MapItemConfig config = new MapItemConfig();
        config.list = new List<BuildConfigItem>();
        // World position and Euler angles are stored, so loading restores each piece exactly
        // without replaying the chaining rule.
        for (int i = 0; i < CurBuildList.Count; i++)
        {
            BuildConfigItem item = new BuildConfigItem();
            item.ResIndex = CurBuildList[i].curresindex;
            item.PosX = CurBuildList[i].CurTs.position.x;
            item.PosY = CurBuildList[i].CurTs.position.y;
            item.PosZ = CurBuildList[i].CurTs.position.z;

            item.AngleX = CurBuildList[i].CurTs.eulerAngles.x;
            item.AngleY = CurBuildList[i].CurTs.eulerAngles.y;
            item.AngleZ = CurBuildList[i].CurTs.eulerAngles.z;
            config.list.Add(item);
        }
        config.abslist = new List<BuildConfigItem>();
        for (int i = 0; i < AbsList.Count; i++)
        {
            if(AbsList[i].gameObject.activeSelf)
            { 
                BuildConfigItem item = new BuildConfigItem();
                // For example, "abs4".Remove(0,3) leaves "4", so the saved obstacle ResIndex is
                // 1-based; ReadClick subtracts 1 before indexing absNameList.
                item.ResIndex = int.Parse(AbsList[i].name.Remove(0,3));
                item.PosX = AbsList[i].transform.position.x;
                item.PosY = AbsList[i].transform.position.y;
                item.PosZ = AbsList[i].transform.position.z;

                item.AngleX = AbsList[i].transform.eulerAngles.x;
                item.AngleY = AbsList[i].transform.eulerAngles.y;
                item.AngleZ = AbsList[i].transform.eulerAngles.z;
                config.abslist.Add(item);
            }
        }
        config.decoratelist = new List<BuildConfigItem>();
        for (int i = 0; i < DecorateList.Count; i++)
        {
            if (DecorateList[i].gameObject.activeSelf)
            {
                BuildConfigItem item = new BuildConfigItem();
                // Decoration names are already the bare index, so the whole name is parsed.
                item.ResIndex = int.Parse(DecorateList[i].name);
                item.PosX = DecorateList[i].transform.position.x;
                item.PosY = DecorateList[i].transform.position.y;
                item.PosZ = DecorateList[i].transform.position.z;

                item.AngleX = DecorateList[i].transform.eulerAngles.x;
                item.AngleY = DecorateList[i].transform.eulerAngles.y;
                item.AngleZ = DecorateList[i].transform.eulerAngles.z;
                config.decoratelist.Add(item);
            }
        }
        Debug.LogError(config.Serialized());
        // The single current level is written as UTF-8 to mapres.txt under StreamingAssets;
        // File.Create replaces any earlier file of that name.
        string path = Application.streamingAssetsPath + "/mapres.txt";
        //UTF8编码
        byte[] content = System.Text.Encoding.UTF8.GetBytes(config.Serialized().ToString());
        // Creates the StreamingAssets folder when it is absent, so File.Create has a directory to
        // write into.
        if (!Directory.Exists(Application.streamingAssetsPath))
        {
            Directory.CreateDirectory(Application.streamingAssetsPath);
        }
        FileStream file = File.Create(path);
        file.Write(content, 0, content.Length);
        file.Close();
    }

    /// <summary>
    /// Parses every level in the "MapConfig/mapres" text resource, each entry giving an id, a
    /// serialized map and a background type. It then rebuilds only the level whose id equals the
    /// number typed in InputPath, in this order: obstacles, track pieces, decorations.
    /// </summary>
    public void ReadClick()
    {
        MainExcTextList list = new MainExcTextList();
        list.Unserialized(BaseManage<ToolManager>.Self.GetResourcesText("MapConfig/mapres"));
        MainMapConfig config = new MainMapConfig();
        config.list = new List<MapItemConfig>();
        Debug.Log(list.list.Count);
        for (int i = 0; i < list.list.Count; i++)
        {
            MapItemConfig curitem = new MapItemConfig();
            curitem.Unserialized(list.list[i].mapstr);
            curitem.index = list.list[i].id;
            curitem.bgtype = list.list[i].bgtype;
            config.list.Add(curitem);
        }
        // The level number is parsed before the scene is cleared, so an InputPath that is not a
        // valid integer throws with the map still standing.
        int index = int.Parse(InputPath.text);
        DeleteClick();
        MapItemConfig MainItem = new MapItemConfig();
        // The first matching id wins. If none matches, MainItem's lists stay null, the checks
        // below skip all rebuilding, and the scene is left empty after DeleteClick.
        for (int i = 0; i < config.list.Count; i++)
        {
            if (config.list[i].index == index)
            {
                MainItem.list = new List<BuildConfigItem>();
                MainItem.abslist = new List<BuildConfigItem>();
                MainItem.decoratelist = new List<BuildConfigItem>();
                MainItem.list.AddRange(config.list[i].list);
                MainItem.abslist.AddRange(config.list[i].abslist);
                MainItem.decoratelist.AddRange(config.list[i].decoratelist);
                break;
            }
        }
        //先解析障碍物
        if (MainItem.abslist != null)
        {
            for (int i = 0; i < MainItem.abslist.Count; i++)
            {
                // Saved obstacle indices are 1-based, hence the minus one.
                Object prefabs = Resources.Load(absNameList[MainItem.abslist[i].ResIndex-1]);
                GameObject abs = GameObject.Instantiate(prefabs as GameObject);
                abs.transform.SetParent(MapRoot);
                abs.transform.localScale = Vector3.one;
                // The "abs" name is restored so a later save parses the same index back.
                abs.name = "abs" + MainItem.abslist[i].ResIndex;
                AbsList.Add(abs.transform);
                abs.transform.position = new Vector3(MainItem.abslist[i].PosX, MainItem.abslist[i].PosY, MainItem.abslist[i].PosZ);
                abs.transform.eulerAngles = new Vector3(MainItem.abslist[i].AngleX, MainItem.abslist[i].AngleY, MainItem.abslist[i].AngleZ);
            }
        }

        if (MainItem.list != null)
        {
            for (int i = 0; i < MainItem.list.Count; i++)
            {
                Object prefabs = Resources.Load(ResNameList[MainItem.list[i].ResIndex]);
                GameObject piece = GameObject.Instantiate(prefabs as GameObject);
                piece.transform.SetParent(MapRoot);
                piece.transform.localScale = Vector3.one;
                // With loadAll true the saved transform is applied and BeginPos is neither read
                // nor changed, which is why the last piece is assigned to BeginPos by hand below.
                BuildItem buildtemp = new BuildItem(piece.transform, MainItem.list[i].ResIndex, true, MainItem.list[i]);
                CurBuildList.Add(buildtemp);
                //最后一个，是读取的数据的时候需要用的最后一个
                if (i == MainItem.list.Count - 1)
                {
                    BeginPos = buildtemp;
                }
            }
        }

        //解析装饰道具
        Debug.Log(MainItem.decoratelist != null ? MainItem.decoratelist.Count : 0);
        if (MainItem.decoratelist != null)
        {
            for (int i = 0; i < MainItem.decoratelist.Count; i++)
            {
                // Decoration prefabs are found by appending the saved index to DecorateRes/Body,
                // matching the path BtDecorate uses.
                Object prefabs = Resources.Load("DecorateRes/Body" + MainItem.decoratelist[i].ResIndex);
                GameObject decoration = GameObject.Instantiate(prefabs as GameObject);
                DecorateList.Add(decoration.transform);
                decoration.transform.SetParent(MapRoot);
                decoration.transform.localScale = Vector3.one;
                decoration.name = MainItem.decoratelist[i].ResIndex.ToString();
                decoration.transform.position = new Vector3(MainItem.decoratelist[i].PosX, MainItem.decoratelist[i].PosY, MainItem.decoratelist[i].PosZ);
                decoration.transform.eulerAngles = new Vector3(MainItem.decoratelist[i].AngleX, MainItem.decoratelist[i].AngleY, MainItem.decoratelist[i].AngleZ);
            }
        }


    }
    /// <summary>
    /// Walks each list backwards so RemoveAt never shifts entries still to be visited. Destroy
    /// takes effect later in the frame, but the lists are emptied at once. Resetting BeginPos sends
    /// the next new piece to the origin.
    /// </summary>
    public void DeleteClick()
    {
        for (int i = CurBuildList.Count - 1; i >= 0; i--)
        {
            GameObject.Destroy(CurBuildList[i].CurTs.gameObject);
            CurBuildList.RemoveAt(i);
        }
        for (int i = AbsList.Count - 1; i >= 0; i--)
        {
            GameObject.Destroy(AbsList[i].gameObject);
            AbsList.RemoveAt(i);
        }
        for (int i = DecorateList.Count - 1; i >= 0; i--)
        {
            GameObject.Destroy(DecorateList[i].gameObject);
            DecorateList.RemoveAt(i);
        }
        BeginPos = null;
    }
    //设置下一个地图块的位置
    public void SetMapNext(int ResIndex)
    {
        Debug.Log(ResIndex);
        Object prefabs = Resources.Load(ResNameList[ResIndex]);
        GameObject piece = GameObject.Instantiate(prefabs as GameObject);
        piece.transform.SetParent(MapRoot);
        piece.transform.localScale = Vector3.one;
        // The constructor places this piece against BeginPos and makes it the new BeginPos before
        // it is appended, keeping BeginPos equal to the last entry of CurBuildList.
        BuildItem build = new BuildItem(piece.transform, ResIndex,false);
        CurBuildList.Add(build);
    }
}
