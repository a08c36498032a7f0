using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class StartUI : MonoBehaviour
{
    public GameObject mStartUI;
    public GameObject BookInfoUI;
    public string NextSceneName = "LoadingScene";
    // Use this for initialization
    bool fading = false;
    void Start()
    {

    }

    /// <summary>
    /// 显示选择书籍UI
    /// </summary>
    public void ShowChooseBookUI()
    {
        // This goes straight to the loading scene; no book-choice panel is shown here.
        SceneManager.LoadScene(NextSceneName);
    }

    /// <summary>
    /// 显示书本信息UI
    /// </summary>
    public void ShowBookInfoUI()
    {
        mStartUI.SetActive(false);
        BookInfoUI.SetActive(true);
    }
    /// <summary>
    /// 显示start界面
    /// </summary>
    public void ShowStartUI()
    {
        mStartUI.SetActive(true);
        BookInfoUI.SetActive(false);
    }
    /// <summary>
    ///显示start界面后等待一秒
    /// </summary>
    /// <returns></returns>
    IEnumerator ShowButton()
    {
        //清空the past then we will see the start state 
        BookInfoUI.SetActive(false);
        mStartUI.SetActive(true);

        yield return new WaitForSeconds(1);

    }
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!fading)
            {
                // The toast lasts 1 second. Its ToastEnd callback clears fading, so a later press
                // only shows the toast again.
                Toast.Show("再按一次返回键退出", 1.0f, ToastState);
                fading = true;
            }
            else
            {
                Debug.Log("退出");
                Application.Quit();
            }
        }
    }
    void ToastState(ToastEvent e)
    {
        Debug.Log("Toas---" + e);
        if (e == ToastEvent.ToastEnd)
        {
            fading = false;
        }
    }
}
