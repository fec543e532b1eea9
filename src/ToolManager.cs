using UnityEngine;
using UnityEngine.UI;
using System;

public class ToolManager : BaseManage<ToolManager>
{

    /// <summary>
    /// 加载预设
    /// </summary>
    /// <param name="Path"></param>
    /// <param name="parent"></param>
    /// <returns></returns>
    public GameObject LoadObj(string Path, Transform parent)
    {
        GameObject obj = GameObject.Instantiate(Resources.Load(Path) as GameObject);
        if (obj.GetComponent<RectTransform>() == null)
        {
            obj.transform.parent = parent;
        }
        else
        {
            obj.transform.SetParent(parent);
            obj.transform.position = Vector3.zero;
        }
        obj.transform.localScale = Vector3.one;
        obj.transform.localPosition = Vector3.zero;
        return obj;
    }

    /// <summary>
    /// 读取Resources下的配置表
    /// </summary>
    public string GetResourcesText(string path)
    {
        return Resources.Load<TextAsset>(path).text;
    }

    /// <summary>
    /// 获取时间戳
    /// </summary>
    /// <returns>时间戳</returns>
    public static Int64 GetTimeStamp(bool bflag = true)
    {
        TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        Int64 retval = 0;
        if (bflag)
            retval = Convert.ToInt64(ts.TotalSeconds);
        else
            retval = Convert.ToInt64(ts.TotalMilliseconds);
        return retval;
    }

    public void DebugLog(object text)
    {
        #if UNITY_EDITOR
        Debug.Log(text);
        #endif
    }
    public void DebugWarningLog(object text)
    {
        #if UNITY_EDITOR
        Debug.LogWarning(text);
        #endif
    }
    public void DebugErrorLog(object text)
    {
        #if UNITY_EDITOR
        Debug.LogError(text);
        #endif
    }

}
