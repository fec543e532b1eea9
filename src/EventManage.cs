/*
 * Keeps one combined Action<object> per EventKey. Listeners added under the same key are chained,
 * clearing a key drops all of them, and invoking a key passes one object to each listener in the
 * order added. Awake must run before any other call, since it creates the dictionary.
 */
using System.Collections.Generic;

/// <summary>
/// 事件管理类
/// </summary>
public class EventManage : BaseManage<EventManage>
{
    //事件字典
    Dictionary<EventKey, System.Action<object>> eventDictionary;
    /// <summary>
    /// 初始化
    /// </summary>
    public void Awake()
    {
        eventDictionary = new Dictionary<EventKey, System.Action<object>>();
    }

    /// <summary>
    /// 添加监听事件的函数
    /// </summary>
    /// <param name="key"></param>
    /// <param name="action"></param>
    public void AddEventListener(EventKey key, System.Action<object> action)
    {
        if (eventDictionary.ContainsKey(key)==true)
        {
            // += builds a multicast delegate, so adding the same action twice makes it run twice
            // per invoke.
            eventDictionary[key] += action;
        }
        else
        {
            eventDictionary.Add(key, action);
        }
    }

    /// <summary>
    /// 清除事件监听的动作
    /// </summary>
    /// <param name="key"></param>
    public void clearEventListener(EventKey key)
    {
        if (eventDictionary.ContainsKey(key) == true)
        {
            eventDictionary[key] = null;
            eventDictionary.Remove(key);
        }
    }

    /// <summary>
    /// 触发监听的事件，调用动作执行
    /// </summary>
    public void InvokeEvent(EventKey key,object obj)
    {
        if (eventDictionary.ContainsKey(key))
        {
            // Keys with no listeners are ignored.
            eventDictionary[key](obj);
        }
    }
}
