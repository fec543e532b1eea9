/*
 * Plays a coin-burst reward animation on a singleton panel that is created on first use. A money
 * label pops up at a start point, 21 coin images scatter around it, and then each coin flies along
 * a curve to a target and shrinks away. ShowCoinAni brings the panel to the front and starts
 * CoinAni on GameManager. CoinAni in turn starts CoinAutoAni, which flips every coin through
 * shared sprite frames while the panel stays active. The coin and frame lists are built once in
 * the constructor and reused on every call.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiCoinAni : ItemBase
{
    private static UiCoinAni self;
    private Text LbText;
    public static string UiName = "UI/UiCoinAni";
    /// <summary>
    /// Holds the template image from CoinRoot/0 plus 20 clones, 21 images in all, with the template
    /// at index 0.
    /// </summary>
    private List<Image> CoinSpList = new List<Image>();
    private List<Sprite> TexList = new List<Sprite>();
    public UiCoinAni(Transform ts)
    {
        InitTrans(ts);
        GameObject tObj = transform.Find("CoinRoot/0").gameObject;
        CoinSpList.Add(tObj.GetComponent<Image>());
        LbText = ts.Find("NubText").GetComponent<Text>();

        //载入资源
        for (int i = 0; i < 8; i++)
        {
            // Frames jb0..jb7 are loaded once; CoinAutoAni cycles through them.
            TexList.Add(Resources.Load<Sprite>("CoinAni/jb" + i));
        }

        // Each clone is parented beside the template, so all coins share CoinRoot. A clone is
        // named after the list count right after it is added, which gives names 2 through 21 while
        // the template keeps 0.
        for (int i = 0; i < 20; i++)
        {
            GameObject ItemObj = GameObject.Instantiate(tObj);
            ItemObj.transform.SetParent(CoinSpList[0].transform.parent);
            ItemObj.transform.localScale = Vector3.one;
            CoinSpList.Add(ItemObj.transform.GetComponent<Image>());
            ItemObj.transform.localPosition = tObj.transform.localPosition;
            ItemObj.name = CoinSpList.Count.ToString();
        }

        // Coins start fully transparent, so nothing shows until CoinAni fades them in.
        for (int i = 0; i < CoinSpList.Count; i++)
        {
            CoinSpList[i].color = new Color(CoinSpList[i].color.r, CoinSpList[i].color.g, CoinSpList[i].color.b, 0);
        }
    }
    //单例属性
    public static UiCoinAni Self
    {
        get {
            if (self == null)
            {
                // The prefab is loaded under UiRoot on the first access only; later calls reuse
                // the same instance and coin pool.
                GameObject Obj = BaseManage<ToolManager>.Self.LoadObj(UiName, GameManager.Self.UiRoot);
                self = new UiCoinAni(Obj.transform);
            }
            return self;
        }
    }
    public override void Show()
    {
        base.Show();
        transform.localScale = new Vector3(GameManager.Self.XBigCoefficient, GameManager.Self.YBigCoefficient, GameManager.Self.ZBigCoefficient);
    }
    public override void Hide()
    {
        base.Hide();
    }

    public void ShowCoinAni(Vector3 beginpos,Vector3 endpos,int money)
    {
        // Moving the panel to the last sibling draws it above the other UI under the same parent.
        transform.SetAsLastSibling();
        GameManager.Self.StartCoroutine(CoinAni(beginpos, endpos,money));
    }

    //金币连续动画
    public IEnumerator CoinAutoAni()
    {
        // Each frame is applied to all coins at once and held for 0.2 s, so the eight frames cycle
        // every 1.6 s for as long as the panel object is active.
        while (Father.activeSelf)
        {
            for (int i = 0; i < TexList.Count; i++)
            {
                for (int j = 0; j < CoinSpList.Count; j++)
                {
                    CoinSpList[j].sprite = TexList[i];
                }
                yield return new WaitForSeconds(0.2f);
            }
        }
    }

    //金币动画
    IEnumerator CoinAni(Vector3 beginpos, Vector3 endpos,int money)
    {
        // Each run resets scale, activity and alpha, so coins that the last run shrank to zero can
        // be used again.
        GameManager.Self.StartCoroutine(CoinAutoAni());
        for (int i = 0; i < CoinSpList.Count; i++)
        {
            CoinSpList[i].transform.localScale = Vector3.one;
            CoinSpList[i].gameObject.SetActive(true);
            CoinSpList[i].color = new Color(CoinSpList[i].color.r, CoinSpList[i].color.g, CoinSpList[i].color.b, 0);
        }
        LbText.gameObject.SetActive(true);
        LbText.transform.localScale = Vector3.zero;
        LbText.text = money.ToString();

        LbText.transform.position = beginpos;
        LbText.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack);
        // The label pops in over 0.5 s; 0.2 s after it starts, it also begins rising 100 local
        // units over 0.5 s.
        yield return new WaitForSeconds(0.2f);
        LbText.transform.DOLocalMoveY(LbText.transform.localPosition.y + 100, 0.5f);
        for (int i = 0; i < CoinSpList.Count; i++)
        {
            CoinSpList[i].transform.position = beginpos;
            // Random.Range with int arguments excludes the upper bound, so each coin lands -60 to
            // 59 units from beginpos on each axis.
            float randomx = UnityEngine.Random.Range(-60, 60);
            float randomy = UnityEngine.Random.Range(-60, 60);
            Vector3 itemendpos = new Vector3(beginpos.x + randomx, beginpos.y + randomy, beginpos.z);
            CoinSpList[i].transform.DOMove(itemendpos, 0.1f);
            Color temColor = CoinSpList[i].color;
            temColor.a = 0;
            Image coinImg = CoinSpList[i];
            // Color is a struct, so the tween animates a captured copy and onUpdate pushes each
            // new value into that coin's Image.
            var tweener = DOTween.ToAlpha(() => temColor, x => temColor = x, 2, 0.1f);
            tweener.onUpdate = () => coinImg.color = temColor;
            // Coins launch 0.025 s apart, so all 21 take about 0.525 s; the label is hidden after
            // the eleventh coin.
            yield return new WaitForSeconds(0.025f);
            if (i == 10)
            {
                LbText.gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < CoinSpList.Count; i++)
        {
            float randomx = UnityEngine.Random.Range(-0.5f, 0.5f);
            // The curve passes near the midpoint between the coin and endpos, with x jittered by
            // up to 0.5, so the coins fly on slightly different arcs.
            Vector3 insertCenterPos = new Vector3(randomx + (CoinSpList[i].transform.position.x + endpos.x) / 2, (endpos.y + CoinSpList[i].transform.position.y) / 2,CoinSpList[i].transform.position.y);
            Vector3[] pathlist = new Vector3[3] {
                CoinSpList[i].transform.position,
                insertCenterPos,
                endpos
                };

            Sequence seq = DOTween.Sequence();

          // Each coin travels the 0.25 s CatmullRom path and then shrinks to zero over 0.1 s once
          // the path ends; coins launch 0.05 s apart.
          seq.Insert(0, CoinSpList[i].transform.DOPath(pathlist, .25f, PathType.CatmullRom))
            .Insert(0.25f, CoinSpList[i].transform.DOScale(Vector3.zero, 0.1f));
            yield return new WaitForSeconds(0.05f);
        }
    }
}
