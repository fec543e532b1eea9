/*
 * Spawns and drives the AI cars for the current stage, as a scene singleton set in Awake.
 * LoadAiCase destroys any previous cars and instantiates the stage's aicount cars, each frozen on
 * its grid slot. SetAiStartAni plays their slide-in and, three seconds later, starts the player
 * and all AIs together. SetAiCarPos, StartAiRun and StopAiRun apply one step to every car in the
 * list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AiManager :MonoBehaviour{

    public  List<AiController> AiCarList = new List<AiController>(); //机器人
    static AiManager self = null;
    private AiManager() { }
    [HideInInspector]
    public static AiManager Self
    {
        get
        {
            return self;
        }
    }
    private int posindex = 1;
    public void Awake()
    {
        self = this;
    }
    /// <summary>
    /// 加载关卡机器人
    /// </summary>
    public void LoadAiCase()
    {
        for (int i = 0; i < this.AiCarList.Count; i++)
        {
            GameObject.Destroy(AiCarList[i].gameObject);
        }
        AiCarList.Clear();

        MapPropertyItem ClientCorresRestMap = null;
        for (int i = 0; i < ConfigManager.ClientCorresResList.list.Length; i++)
        {
            if (ConfigManager.ClientCorresResList.list[i].id == ConfigManager.CurPlayerConfig.CaseIndex)
            {
                ClientCorresRestMap = ConfigManager.ClientCorresResList.list[i];
                break;
            }
        }
        int aiCount = ClientCorresRestMap.aicount;
        string[] rankRange = ClientCorresRestMap.numrange.Split('#');
        for (int i = 0; i < aiCount; i++)
        {
            // The car config index is a random integer in numrange's [first, second), upper bound
            // excluded. It selects both the prefab AiCar<rank> and the config row.
            int rank = UnityEngine.Random.Range(int.Parse(rankRange[0]), int.Parse(rankRange[1]));
            AiController aiCar = GameObject.Instantiate((GameObject)Resources.Load("EditModel/AiCar" + rank)).GetComponent<AiController>();
            int nameIndex = UnityEngine.Random.Range(0, ConfigManager.CurAiConfig.list.Count);
            // A name equal to the player's is re-rolled one time, so the second roll can still
            // repeat it.
            if(ConfigManager.CurAiConfig.list[nameIndex].name == PeopleController.Self.Name)
            {
                nameIndex = UnityEngine.Random.Range(0, ConfigManager.CurAiConfig.list.Count);
            }
            aiCar.AiName = ConfigManager.CurAiConfig.list[nameIndex].name;
            aiCar.transform.SetParent(this.transform);
            // The loop index is the grid slot; InitProperty places only slots 0-4.
            aiCar.InitProperty(rank, ConfigManager.CurPlayerConfig.CaseIndex,i);
            aiCar.StopGame();
            AiCarList.Add(aiCar);
        }
    }
    public void SetAiStartAni()
    {
        SoundHelper.Self.PlaySound("inready", 1, 1);
        for (int i = 0; i < AiCarList.Count; i++)
        {
            AiCarList[i].StartBeginAni();
        }
        UiGame.Self.StartNubIe(3, delegate
        {

        });
        // The 3-second wait in StartAiPlayAndPeo runs on SoundHelper, alongside the 3-step UiGame
        // countdown started here.
        SoundHelper.Self.StartCoroutine(StartAiPlayAndPeo());
    }

    IEnumerator StartAiPlayAndPeo()
    {
        yield return new WaitForSeconds(3);
        PeopleController.Self.StartGame();
        StartAiRun();
        SoundHelper.Self.PlaySound("ingame", 1, 1);
    }


    /// <summary>
    /// 重置机器人位置
    /// </summary>
    public void SetAiCarPos()
    {
        for (int i = 0; i < AiCarList.Count; i++)
        {
            // Each car goes back to its own slot and car config and gets a new random speed.
            AiCarList[i].InitProperty(AiCarList[i].Rank, ConfigManager.CurPlayerConfig.CaseIndex, i);
            AiCarList[i].StopGame();
        }
    }

    public void StartAiRun()
    {
        for (int i = 0; i < AiCarList.Count; i++)
        {
            AiCarList[i].StartGame();
        }
    }
    public void StopAiRun()
    {
        for (int i = 0; i < AiCarList.Count; i++)
        {
            AiCarList[i].StopGame();
        }
    }
}
