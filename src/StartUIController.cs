/*
 * Runs the start screen. It plays an intro video into a screen-sized RenderTexture shown by a
 * RawImage and switches to a second clip once the first ends. It then reveals the help button at
 * once and the AR button a second later. Button handlers load the next scene or toggle between the
 * start panel and the book info panel. Pressing Escape twice while a toast is showing quits the
 * app.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
public class StartUIController : MonoBehaviour
{
    public GameObject StartUI;
    public GameObject ARButton;
    public GameObject HelpButton;
    public GameObject BookInfoUI;
    public VideoClip[] Ipadvideoclips;
    public VideoClip[] Phonevideoclips;
    public VideoPlayer mVideoPlayer;
    public RawImage VideoImage;
    public string NextSceneName = "LoadingScene";
    VideoClip[] videoclips;
    RenderTexture rt;
    // Use this for initialization
    bool fading = false;
    bool isfirst = true;
    void Start()
    {
        PlayARVideo();
    }
    void ChooseVideo()
    {
        //根据android手机16：9 ios手机一般为3：2原始设置
        float m_ratio = (float)Screen.width / Screen.height;
        // Ratios of 1.6 or more pick the phone clips and narrower ones pick the tablet clips; for
        // example, 1920 by 1080 gives about 1.78 and 2048 by 1536 about 1.33.
        if (m_ratio >= 1.6)
        {
            videoclips = Phonevideoclips;
        }
        else
        {
            videoclips = Ipadvideoclips;
        }
    }

    /// <summary>
    /// 播放拆书视频
    /// </summary>
    void PlayARVideo()
    {
        ChooseVideo();
        //视频完毕回调事件
        mVideoPlayer.loopPointReached += EndReached;
        //视频绑定rendertexture
        rt = new RenderTexture(Screen.width, Screen.height, 0);
        rt.depth = 16;
        mVideoPlayer.targetTexture = rt;
        // The chosen array needs at least two clips: index 0 plays first and index 1 follows in
        // EndReached.
        mVideoPlayer.clip = videoclips[0];
        VideoImage.texture = rt;
        mVideoPlayer.Play();
    }
    void OnDestroy()
    {
        // The video's texture is made anew at each load, so it goes with this screen.
        Destroy(rt);
    }
    void EndReached(VideoPlayer vPlayer)
    {
        // isfirst lets the switch happen once; later loop-point events, such as the second clip
        // ending, do nothing here.
        if (isfirst)
        {
            isfirst = false;
            Debug.Log("End reached!");
            vPlayer.Stop();
            mVideoPlayer.clip = videoclips[1];
            vPlayer.Play();
            //视频播放完显示按钮
            StartCoroutine(ShowButton());
        }

    }
    /// <summary>
    /// 显示选择书籍UI
    /// </summary>
    public void ShowChooseBookUI()
    {
        SceneManager.LoadScene(NextSceneName);
    }

    /// <summary>
    /// 显示书本信息UI
    /// </summary>
    public void ShowBookInfoUI()
    {
        StartUI.SetActive(false);
        BookInfoUI.SetActive(true);
        VideoImage.gameObject.SetActive(false);
    }
    /// <summary>
    /// 显示start界面
    /// </summary>
    public void ShowStartUI()
    {
        StartUI.SetActive(true);
        // The buttons' Animators are sent back to their Stand state when the start panel returns.
        ARButton.GetComponent<Animator>().Play("Stand");
        HelpButton.GetComponent<Animator>().Play("Stand");
        BookInfoUI.SetActive(false);
        VideoImage.gameObject.SetActive(true);
    }
    /// <summary>
    ///延迟显示ARbutton。分享help button;
    /// </summary>
    /// <returns></returns>
    IEnumerator ShowButton()
    {
        //清空the past then we will see the start state 
        BookInfoUI.SetActive(false);
        StartUI.SetActive(true);
        HelpButton.SetActive(true);
        yield return new WaitForSeconds(1);
        //展示ARbutton 
        ARButton.SetActive(true);
    }
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // The first press shows a toast and arms the flag. A second press quits only while the
            // toast is up, because ToastState clears the flag when the toast ends.
            if (!fading)
            {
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
