using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Car list centring: when a drag ends, the list moves until the nearest item (named by its index)
/// is centred, and that car is selected.
/// </summary>
public class ScrollRectCenter : MonoBehaviour, IEndDragHandler
{
    public float MoveToCenterSpeed;
    ScrollRect Scroll;
    Transform Content;
    bool IsMoving;
    float TargetPos;
    int TargetIndex;

    void Awake()
    {
        Scroll = GetComponent<ScrollRect>();
        Content = transform.Find("Viewport/Content");
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Item i is centred at normalized position i / (count - 1).
        int last = Content.childCount - 1;
        int nearest = Mathf.Clamp(Mathf.RoundToInt(Scroll.horizontalNormalizedPosition * last), 0, last);
        TargetIndex = int.Parse(Content.GetChild(nearest).name);
        TargetPos = (float)nearest / last;
        IsMoving = true;
    }

    void Update()
    {
        if (!IsMoving)
        {
            return;
        }
        float pos = Mathf.Lerp(Scroll.horizontalNormalizedPosition, TargetPos, MoveToCenterSpeed * Time.deltaTime);
        if (Mathf.Abs(pos - TargetPos) < 0.001f)
        {
            pos = TargetPos;
            IsMoving = false;
            UiChangeCar.Self.SetIndexCarId(TargetIndex);
        }
        Scroll.horizontalNormalizedPosition = pos;
    }

    /// <summary>
    /// Puts the list on the equipped car at once.
    /// </summary>
    public void InitSkinScrollRectCenter()
    {
        IsMoving = false;
        Scroll.horizontalNormalizedPosition = (float)(ConfigManager.CurPlayerConfig.CarIndex - 1) / (Content.childCount - 1);
    }
}
