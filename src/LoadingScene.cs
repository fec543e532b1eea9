/*
 * Shows a splash image picked by the SDK's current channel, then loads the Game scene in the
 * background and lets it activate only once a display counter reaches 100. Start schedules
 * SwitchHeath after one second; that swaps the sprite and schedules the load four seconds later.
 * Update then drives the counter once IsLoad is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadingScene : MonoBehaviour
{
    public Image m_Heath;
    /// <summary>
    /// Displayed progress on a 0 to 100 scale; it follows the real load up to 90, and Update steps
    /// it from there.
    /// </summary>
    float curProgressValue = 0;
    AsyncOperation operation;
    bool IsLoad;
    // Start is called before the first frame update
    void Start()
    {
        Invoke("SwitchHeath",1);
    }
    
    private void SwitchHeath()
    {
        Debug.Log(SdkManager.Self.CurChannel);
        if (SdkManager.Self.CurChannel == "4399")
        {
            m_Heath.sprite = Resources.Load<Sprite>("Heath/heath4399");
        }
        else
        {
            m_Heath.sprite = Resources.Load<Sprite>("Heath/heath");
        }
        Invoke("SwitchToMainScene", 4);
    }
    /// <summary>
    /// 切换场景
    /// </summary>
    private void SwitchToMainScene()
    {
        //操作预加载场景资源
        StartCoroutine(AsyncLoading());
    }
    IEnumerator AsyncLoading()
    {
        operation = SceneManager.LoadSceneAsync("Game");
        // IsLoad is set only after the operation exists, so Update never reads a null operation.
        IsLoad = true;
        //设置不可跳转，操作进度在0~0.9
        operation.allowSceneActivation = false;
        yield return operation;
    }
    // Update is called once per frame
    void Update()
    {
        if (!IsLoad)
        {
            return;
        }

        // With activation held back, progress stops at 0.9, so the load brings the counter to 90
        // and the last ten points come from one increment per frame. For example, 90 becomes 100
        // ten frames later, and then the scene activates.
        if (curProgressValue >= 90 && curProgressValue < 100)
        {
            curProgressValue++;
        }
        else if (curProgressValue <= 90)
        {
            curProgressValue = Mathf.Ceil(operation.progress * 100);
        }
        if (curProgressValue >= 100)
        {
            operation.allowSceneActivation = true;
        }

    }
}
