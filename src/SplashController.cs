/*
 * Switches to the StartUIScene scene when ChangeStartScene is invoked, replacing the current
 * scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SplashController : MonoBehaviour
{

    /// <summary>
    /// 切换到登录界面
    /// </summary>
    public void ChangeStartScene()
    {
        //加载登录界面
        SceneManager.LoadScene("StartUIScene");
    }
}
