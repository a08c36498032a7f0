/*
 * Drives the AR scene's loading screen. It builds the AR camera and UI canvas from Resources and
 * routes the camera into a RenderTexture shown on the canvas. It then clears the existing Vuforia
 * trackables and instantiates the image target prefab chosen by mTargetType. The ControllerUtil
 * static fields carry the texture, UI controller and raw image to other code. The bar is set to 50
 * and then 70 during setup; once the prefab is loaded, toProgress becomes 100 and Update counts up
 * one step per frame until the loading UI is hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingOnePefabs : MonoBehaviour
{
    public GameObject LoadingUI;
    public Text _progress;
    public Slider slider;

    public TargetType mTargetType = TargetType.CarWorld;

    /// <summary>
    /// Starting above toProgress (80 against 30) keeps Update idle during setup. After toProgress
    /// becomes 100 the counter climbs 81, 82 and so on, reaching 100 after 20 frames.
    /// </summary>
    int displayProgress = 80;
    int toProgress = 30;
    RenderTexture rt;
    // Use this for initialization
    void Start()
    {
        StartCoroutine(LoadUI());
    }

    IEnumerator LoadUI()
    {
        // 暂停协同等待本帧渲染完成
        yield return new WaitForEndOfFrame();
        GameObject m_ARCamera = Instantiate(Resources.Load("ARCamera")) as GameObject;//资源加载
        m_ARCamera.name = "ARCamera";
        // The AR camera draws into this texture instead of the screen, and the canvas RawImage
        // displays it.
        rt = new RenderTexture(Screen.width, Screen.height, 0);
        rt.depth = 16;
        m_ARCamera.GetComponentInChildren<Camera>().targetTexture = rt;
        ControllerUtil.renderTexture = rt;
        SetLoadingPercentage(50);
        yield return new WaitForEndOfFrame();
        GameObject canvas = Instantiate(Resources.Load("Canvas")) as GameObject;//资源加载
        canvas.name = "Canvas";
        SetLoadingPercentage(70);
        ControllerUtil.mARUIController = canvas.GetComponentInChildren<ARUIController>();
        ControllerUtil.mARUIController.ssdk = this.gameObject.GetComponent<cn.sharesdk.unity3d.ShareSDK>();
        // The Canvas prefab must contain a child named Image that has a RawImage.
        ControllerUtil.ARCameraImage = canvas.transform.Find("Image").GetComponent<RawImage>();
        ControllerUtil.ARCameraImage.texture = rt;
        ConfigTrackable();
    }

    void OnDestroy()
    {
        // The camera's texture is made anew at each load, so it goes with this scene.
        Destroy(rt);
    }

    // Update is called once per frame
    void Update()
    {
        if (displayProgress < toProgress)
        {
            displayProgress++;
            SetLoadingPercentage(displayProgress);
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
        // Only the exact value 100 hides the UI; Update reaches it because it steps by one.
        if (displayProgress == 100)
        {
            // 加载最后一个图片时使加载页面消失
            LoadingUI.SetActive(false);
        }
    }

    IEnumerator LoadPrefabs()
    {
        yield return new WaitForEndOfFrame();
        switch (this.mTargetType)
        {
            case TargetType.CarWorld:
                Instantiate(Resources.Load("ImageTarget/carWorld")); //资源加载

                break;
            case TargetType.ChangeableWeather:
                Instantiate(Resources.Load("ImageTarget/ChangeableWeather")); //资源加载

                break;
            case TargetType.ExploringTheMoon:
                Instantiate(Resources.Load("ImageTarget/ExploringTheMoon")); //资源加载

                break;
            case TargetType.MysteryRobot:
                Instantiate(Resources.Load("ImageTarget/MysteryRobot")); //资源加载

                break;
            case TargetType.SpaceTravel:
                Instantiate(Resources.Load("ImageTarget/SpaceTravel")); //资源加载

                break;
            case TargetType.Volcano:
                Instantiate(Resources.Load("ImageTarget/Volcano")); //资源加载

                break;
            default:
                break;
        }
        // This runs after the switch even when mTargetType matches no case and nothing was loaded,
        // so the bar still finishes.
        Vuforia.TrackerManager.Instance.GetStateManager().ReassociateTrackables();
        toProgress = 100;
    }

    // 获取imagetarget触发器进行配置
    public void ConfigTrackable()
    {
        // Removes the trackable behaviours present now, before LoadPrefabs adds the chosen target.
        IEnumerable<Vuforia.TrackableBehaviour> behaviours = Vuforia.TrackerManager.Instance.GetStateManager().GetTrackableBehaviours();
        foreach (Vuforia.TrackableBehaviour tb in behaviours)
        {
            Vuforia.TrackerManager.Instance.GetStateManager().DestroyTrackableBehavioursForTrackable(tb.Trackable, true);
        }
        StartCoroutine(LoadPrefabs());
    }
}
