/*
 * Base for UI views that wrap one scene object: InitTrans must run first, then Show and Hide
 * toggle that object and OnDestroy destroys it.
 */
using UnityEngine;

/// <summary>
/// 界面元素基类
/// </summary>
public abstract class ItemBase
{
    public GameObject Father;
    public Transform transform;

    protected ItemBase()
    {
    }

    public void InitTrans(Transform ts)
    {
        Father = ts.gameObject;
        transform = ts;
    }

    public virtual void Show()
    {
        Father.SetActive(true);
    }

    public virtual void Hide()
    {
        Father.SetActive(false);
    }

    public virtual void OnLoad()
    {
    }

    public virtual void OnDestroy()
    {
        Object.Destroy(Father);
    }
}
