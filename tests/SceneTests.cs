using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Vuforia;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test runs on the example's own scenes and prefabs, through frames of the stand-in engine.
public class SceneTests
{
    /// <summary>
    /// The default 640x360 is the size that BackgroundTakesTheScreensSprites pairs with the 16x9
    /// background and that gives the phone clips.
    /// </summary>
    static void Load(string scene, int width = 640, int height = 360)
    {
        Program.Register();
        Screen.SetResolution(width, height, true);
        SceneManager.LoadScene(scene);
        Time.RunFrames(2);
    }

    /// <summary>
    /// GameObject.Find gives null when no object has that name, so a misspelt name ends in a
    /// NullReferenceException rather than a failed assert.
    /// </summary>
    static T Find<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    /// <summary>
    /// Program.page is set before the AR scene loads so that the scene picks the CarWorld page. The
    /// 30 frames match the ARScene test, where loading goes from 70% to 100% in that many frames.
    /// offsetX moves the page sideways in the camera picture, and 250 leaves it partly out of view.
    /// </summary>
    static TrackableBehaviour TrackedPage(float offsetX = 0)
    {
        Program.page = TargetType.CarWorld;
        Load("ARScene");
        Time.RunFrames(30);
        // Single throws unless the scene holds exactly one trackable behaviour, so any leftover
        // page makes the helper fail.
        TrackableBehaviour target = TrackerManager.Instance.GetStateManager().GetTrackableBehaviours().Single();
        Program.ShowPage(target.transform, offsetX);
        // The handlers run inside ChangeStatus, and the two frames after it let the page's model
        // appear.
        target.ChangeStatus(TrackableBehaviour.Status.TRACKED);
        Time.RunFrames(2);
        return target;
    }

    /// <summary>
    /// Gives null when the target has no model. Tests use the result as a bool, which is false for
    /// null and also for a renderer that has been destroyed.
    /// </summary>
    static MeshRenderer Model(TrackableBehaviour target)
    {
        return target.gameObject.GetComponentInChildren<MeshRenderer>();
    }

    [Fact]
    public void SplashGoesToStartScreen()
    {
        Load("SplashScene");
        Find<SplashController>("Splash").ChangeStartScene();
        Time.RunFrames(1);
        Assert.Equal("StartUIScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void StartScreenPlaysClipsForTheScreenThenShowsButtons()
    {
        Load("StartUIScene");
        StartUIController ui = Find<StartUIController>("StartUIController");
        VideoPlayer player = ui.mVideoPlayer;
        Assert.Same(ui.Phonevideoclips[0], player.clip);
        // 61 frames go past the end of the first clip. The help button shows with the second clip,
        // and the AR button shows 20 frames later.
        Time.RunFrames(61);
        Assert.Same(ui.Phonevideoclips[1], player.clip);
        Assert.True(player.isPlaying && ui.HelpButton.activeSelf && !ui.ARButton.activeSelf);
        Time.RunFrames(20);
        Assert.True(ui.ARButton.activeSelf);
        // Loading again at 600x400 must start the iPad clip list instead of the phone one.
        Load("StartUIScene", 600, 400);
        Assert.Same(Find<StartUIController>("StartUIController").Ipadvideoclips[0], Find<VideoPlayer>("VideoPlayer").clip);
    }

    [Fact]
    public void BookInfoHidesAndBringsBackTheStartPanel()
    {
        Load("StartUIScene");
        StartUIController ui = Find<StartUIController>("StartUIController");
        ui.ShowBookInfoUI();
        Assert.True(!ui.StartUI.activeSelf && !ui.VideoImage.gameObject.activeSelf && ui.BookInfoUI.activeSelf);
        ui.ShowStartUI();
        Assert.True(ui.StartUI.activeSelf && ui.VideoImage.gameObject.activeSelf && !ui.BookInfoUI.activeSelf);
        Assert.Equal("Stand", ui.ARButton.GetComponent<Animator>().state);
        Assert.Equal("Stand", ui.HelpButton.GetComponent<Animator>().state);
        // The StartUI panel is wired by hand to the same objects, so both controllers are checked
        // against the same start and book-info panels.
        StartUI panel = ui.gameObject.AddComponent<StartUI>();
        panel.mStartUI = ui.StartUI;
        panel.BookInfoUI = ui.BookInfoUI;
        panel.ShowBookInfoUI();
        Assert.True(!ui.StartUI.activeSelf && ui.BookInfoUI.activeSelf);
        panel.ShowStartUI();
        Assert.True(ui.StartUI.activeSelf && !ui.BookInfoUI.activeSelf);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void ChooseBookLoadsTheLoadingScene(bool startUI)
    {
        Load("StartUIScene");
        if (startUI)
        {
            Find<StartUIController>("StartUIController").gameObject.AddComponent<StartUI>().ShowChooseBookUI();
        }
        else
        {
            Find<StartUIController>("StartUIController").ShowChooseBookUI();
        }
        Time.RunFrames(1);
        Assert.Equal("LoadingScene", SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void BackTwiceQuits(bool startUI)
    {
        Load("StartUIScene");
        if (startUI)
        {
            // StartUIController is removed so that only StartUI reacts to Escape in this case.
            GameObject root = GameObject.Find("StartUIController");
            Object.Destroy(root.GetComponent<StartUIController>());
            root.AddComponent<StartUI>();
        }
        int quits = 0;
        System.Action quit = () => quits++;
        Application.quitting += quit;
        // The first Escape only shows a toast. Once the toast is gone after 25 frames, the next
        // Escape starts over and again only shows the toast. A third press while the toast is
        // still up quits.
        Input.Press(KeyCode.Escape);
        Time.RunFrames(1);
        Assert.True(quits == 0 && GameObject.Find("Toast"));
        Time.RunFrames(25);
        Assert.False(GameObject.Find("Toast"));
        Input.Press(KeyCode.Escape);
        Time.RunFrames(1);
        Assert.True(quits == 0 && GameObject.Find("Toast"));
        Input.Press(KeyCode.Escape);
        Time.RunFrames(1);
        // Unsubscribing before the assert means a failing test does not leave the counter attached
        // to the static event.
        Application.quitting -= quit;
        Assert.Equal(1, quits);
    }

    [Fact]
    public void LoadingBarStopsAt30UntilTheARSceneIsActive()
    {
        Load("LoadingScene");
        Slider slider = Find<Slider>("LoadingSceneUI");
        float most = 0;
        // The loop stops when the active scene changes, or after at most 100 frames. It keeps the
        // highest slider value it saw, which must be exactly 0.3.
        for (int i = 0; i < 100 && SceneManager.GetActiveScene().name == "LoadingScene"; i++)
        {
            most = System.Math.Max(most, slider.value);
            Time.RunFrames(1);
        }
        Assert.Equal(0.3f, most);
        Assert.Equal("ARScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ARSceneLoadsCameraCanvasAndOnlyTheChosenPage()
    {
        Program.page = TargetType.Volcano;
        Load("ARScene");
        Text text = Find<Text>("LoadingUI");
        Assert.Equal("50%", text.text);
        // This target has no Trackable until ReassociateTrackables binds one to it. The single
        // Volcano behaviour left at the end shows that the scene removes it.
        new GameObject("old page").AddComponent<ImageTargetBehaviour>().TrackableName = "old page";
        TrackerManager.Instance.GetStateManager().ReassociateTrackables();
        Time.RunFrames(1);
        Assert.Equal("70%", text.text);
        // The AR camera renders into the shared render texture, and the same texture is shown on
        // the camera image.
        Assert.Same(ControllerUtil.renderTexture, GameObject.Find("ARCamera").GetComponentInChildren<Camera>().targetTexture);
        Assert.Same(ControllerUtil.renderTexture, ControllerUtil.ARCameraImage.texture);
        Assert.Same(Find<cn.sharesdk.unity3d.ShareSDK>("ARScene"), ControllerUtil.mARUIController.ssdk);
        Time.RunFrames(30);
        Assert.True(text.text == "100%" && !GameObject.Find("LoadingUI"));
        Assert.Equal("Volcano", TrackerManager.Instance.GetStateManager().GetTrackableBehaviours().Single().TrackableName);
    }

    [Fact]
    public void TrackingShowsAndLosingHidesThePage()
    {
        TrackableBehaviour target = TrackedPage();
        MainControlManager control = MainControlManager.GetMainControlManager();
        Assert.True(Model(target) && GameObject.Find("ScanningArea"));
        Assert.True(control.ISTargetINScreen("carWorld") && control.m_NowTagertShow.ContainsKey("carWorld"));
        // Losing the page must remove it from the shown set and hide the scanning area at once,
        // with no frame in between.
        target.ChangeStatus(TrackableBehaviour.Status.NO_POSE);
        Assert.False(control.ISTargetINScreen("carWorld") || control.m_NowTagertShow.ContainsKey("carWorld"));
        Assert.False(GameObject.Find("ScanningArea"));
    }

    [Fact]
    public void PageInViewIsCutOntoTheModelAndPartlyOutIsNot()
    {
        TrackableBehaviour target = TrackedPage();
        Texture2D texture = (Texture2D)Model(target).material.mainTexture;
        // Samples an 11x11 grid at x and y = 3, 28, …, 253. Each pixel of the cut texture must
        // match the device picture at the same page point.
        for (int x = 3; x < 256; x += 25)
        {
            for (int y = 3; y < 256; y += 25)
            {
                Assert.Equal(Program.PictureAt(target.transform, Camera.devicePicture, x, y), texture.GetPixel(x, y));
            }
        }
        // With the page moved 250 sideways it is partly out of view, so nothing is cut.
        target = TrackedPage(250);
        Assert.Null(Model(target).material.mainTexture);
        Assert.False(target.GetComponent<MainManager>().m_isCut);
    }

    [Fact]
    public void ResetCameraChangeAndTheShownLimit()
    {
        TrackableBehaviour first = TrackedPage();
        MainControlManager control = MainControlManager.GetMainControlManager();
        MeshRenderer model = Model(first);
        Texture texture = model.material.mainTexture;
        // reSetAll destroys the model, so the old reference now counts as false, and it clears
        // m_isCut. The frame after that cuts a new texture.
        control.reSetAll();
        Assert.False(model);
        Assert.False(first.GetComponent<MainManager>().m_isCut);
        Time.RunFrames(1);
        Assert.NotSame(texture, Model(first).material.mainTexture);
        Assert.NotNull(Model(first).material.mainTexture);
        // Switching the camera mirrors the model by giving it a negative x scale.
        control.ChangeCamera(true);
        Assert.True(Model(first).transform.localScale.x < 0);
        GameObject page = (GameObject)Object.Instantiate(Resources.Load("ImageTarget/Volcano"));
        Time.RunFrames(2);
        TrackableBehaviour second = page.GetComponent<TrackableBehaviour>();
        // While the first page is shown, the second tracked page gets no model. When the first
        // page is lost, the second one takes its place.
        second.ChangeStatus(TrackableBehaviour.Status.TRACKED);
        Assert.Null(Model(second));
        first.ChangeStatus(TrackableBehaviour.Status.NO_POSE);
        Assert.True(Model(second) && !Model(first));
    }

    [Theory]
    [InlineData(640, 360, "background 16x9")]
    [InlineData(800, 600, "background 4x3")]
    public void BackgroundTakesTheScreensSprites(int width, int height, string sprite)
    {
        // The background's sprite is chosen by the screen's shape.
        Load("StartUIScene", width, height);
        Assert.Equal(sprite, Find<Image>("Background").sprite.name);
    }
}
