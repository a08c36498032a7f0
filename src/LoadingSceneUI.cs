/*
 * Loads the next scene asynchronously behind a progress bar that fills to 30 percent, and holds
 * activation until the bar gets there. Update first counts to 5 while the load has not started,
 * then follows the load progress, then steps one per frame to 30, and finally allows the scene
 * switch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class LoadingSceneUI : MonoBehaviour
{

    public Text _progress;
    public Slider slider;
    public string NextSceneName = "ARScene";

    AsyncOperation async = null;
    int displayProgress;
    int toProgress;
    // Use this for initialization
    void Start()
    {
        // async.progress获取进度没有0-0.1和0.9-1的进度值所以设置进度加载方式
        StartCoroutine(StartLoading(NextSceneName));
    }

    IEnumerator StartLoading(string scene)
    {
        //暂停协同等待本帧渲染完成
        yield return new WaitForEndOfFrame();
        //加载场景
        async = SceneManager.LoadSceneAsync(scene);
        //禁止加载完成后自动切换场景
        async.allowSceneActivation = false;
        //返回值异步协同对象
        yield return async;
    }
    void Update()
    {
        if (async == null)
        {
            toProgress = 5;
            if (displayProgress < toProgress)
            {
                displayProgress++;
                SetLoadingPercentage(displayProgress);
            }
        }
        //基于异步操作返回的进度重新计算加载进度值
        else if (async.progress < 0.9f)
        {
            if (async.progress >= 0.05f)
            {
                // Progress is scaled so that 0.9 would map to 27; for example, 0.5 gives 15. The
                // loop below closes the gap within one frame. Values below the current display,
                // such as 0.1 giving 3 after the bar has reached 5, change nothing.
                toProgress = (int)(async.progress * 30);
                //这里进度条进度随着当前工作刷新慢一点的进度设置
                while (displayProgress < toProgress)
                {
                    displayProgress++;
                    SetLoadingPercentage(displayProgress);
                }
            }
        }
        else
        {
            // While activation is held, Unity reports progress stopping at 0.9, so this branch is
            // reached once loading is done. Activation is allowed only after the bar shows 30.
            toProgress = 30;
            if (displayProgress < toProgress)
            {
                displayProgress++;
                SetLoadingPercentage(displayProgress);
            }
            else
            {
                //通过allowSceneActivation让场景跳转
                async.allowSceneActivation = true;
            }
        }
    }
    /// <summary>
    /// 设置当前加载进度
    /// </summary>
    /// <param name="displayProgress"></param>
    void SetLoadingPercentage(int displayProgress)
    {
        _progress.text = displayProgress + "%";
        slider.value = displayProgress / 100f;
    }
}
