/*
 * Shows the frame rate on screen: a coroutine stores 1 / Time.deltaTime as text every 0.2 seconds,
 * and OnGUI draws that text on each GUI pass.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class ShowFps : MonoBehaviour
{
    [Header("OnGUI for frame rate---")]
    // 字体颜色
    public Color textColor = Color.white;
    // 字体大小
    public int guiFontSize = 50;

    private float fps;

    private string label = string.Empty;

    GUIStyle style = new GUIStyle();

    // 计算帧率
    private IEnumerator Start()
    {
        // 一秒更新5次
        while (true)
        {
            // 将现在的帧率计算后得到结果
            fps = 1.0f / Time.deltaTime;
            // "0:N2"作用是显示fps的两位小数点
            label = string.Format("{0:N2}", fps);
            // Only the current frame's delta is sampled, e.g. a 0.02 s frame shows 50.00.
            yield return new WaitForSeconds(0.2f);
        }
    }


    private void Awake()
    {
        //设置帧率
        Application.targetFrameRate = 60;
    }

    // 计算的结果显示在左上角
    private void OnGUI()
    {
        style.fontSize = guiFontSize;
        style.normal.textColor = textColor;
        GUI.Label(new Rect(300, 200, 500, 300), label, style);
    }
}
