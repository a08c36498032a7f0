// Plays the engine's part. It builds the scenes and prefabs the scripts expect, blank, as the
// engine's editor would hold them, and runs frames while it acts as the user, the phone's camera and the tracker.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Vuforia;

/// <summary>
/// Runs one scripted session in a fixed order. Register supplies scene builders and prefabs, and
/// each scene is requested and then built inside Time.RunFrames. Between batches of frames the
/// program acts as the user or the tracker, then prints what Find, components and textures show at
/// that moment.
/// </summary>
public static class Program
{
    // The page set in the ARScene's inspector.
    public static TargetType page = TargetType.CarWorld;
    /// <summary>
    /// Each image target gets this size. The half-extents 0.5 and 0.375 that ShowPage and PictureAt
    /// use are 200/2/200 and 150/2/200, the same corners MainManager.isAllIN derives from a 200x150
    /// size.
    /// </summary>
    public static readonly Vector2 pageSize = new Vector2(200, 150);

    public static void Main(string[] args)
    {
        // An optional first argument names the page, such as "Volcano". Enum.Parse throws on a
        // name TargetType lacks.
        page = args.Length > 0 ? Enum.Parse<TargetType>(args[0]) : page;
        bool quit = false;
        Application.quitting += () => quit = true;
        // This must come before the first LoadScene, because the frame's end looks the scene's
        // builder up by name.
        Register();
        SceneManager.LoadScene("SplashScene");
        Time.RunFrames(1);
        Console.WriteLine("Splash screen; it ends.");
        GameObject.Find("Splash").GetComponent<SplashController>().ChangeStartScene();
        // A scene requested during a frame is built at that frame's end, and its scripts get Start
        // only on the next frame, hence two frames.
        Time.RunFrames(2);
        VideoPlayer player = GameObject.Find("VideoPlayer").GetComponent<VideoPlayer>();
        Console.WriteLine(SceneManager.GetActiveScene().name + ": the intro plays " + player.clip.name);
        // Time.time grows by 0.05 each frame, so a 3-second intro needs 3 / 0.05 = 60 frames, and
        // one more frame is run past that.
        Time.RunFrames((int)(player.clip.length / 0.05) + 1);
        Console.WriteLine("Then " + player.clip.name + "; help button shown: " + Shown("HelpButton") + ", AR button: " + Shown("ARButton"));
        Time.RunFrames(20);
        Console.WriteLine("A second later the AR button: " + Shown("ARButton") + "; the user taps it.");
        GameObject.Find("StartUIController").GetComponent<StartUIController>().ShowChooseBookUI();
        Time.RunFrames(1);
        // Records each new bar text for as long as LoadingScene stays the active scene.
        Console.WriteLine(Bar("LoadingSceneUI", () => SceneManager.GetActiveScene().name == "LoadingScene"));
        // The returned GameObject converts to bool, so this loop ends once LoadingUI is destroyed,
        // inactive or not found.
        Console.WriteLine(Bar("LoadingUI", () => GameObject.Find("LoadingUI")));
        // Single throws unless exactly one trackable is loaded, so the run expects the loader to
        // have made just one page target.
        TrackableBehaviour target = TrackerManager.Instance.GetStateManager().GetTrackableBehaviours().Single();
        Texture2D picture = ShowPage(target.transform, 0);
        target.ChangeStatus(TrackableBehaviour.Status.TRACKED);
        Time.RunFrames(2);
        MeshRenderer model = target.gameObject.GetComponentInChildren<MeshRenderer>();
        Texture2D texture = (Texture2D)model.material.mainTexture;
        Console.WriteLine("The camera sees page " + target.TrackableName + ": model " + model.gameObject.name + " and scanning area shown: " + Shown("ScanningArea"));
        Console.WriteLine("Captured " + texture.width + "x" + texture.height + " onto the model; texture pixel = picture pixel at that page point:");
        // Three texels on the diagonal from (10,245) to (245,10), each compared with the picture
        // pixel under the same page point; equal colours mean the cut matched the page.
        foreach (int i in new[] { 10, 128, 245 })
        {
            Console.WriteLine("  (" + i + "," + (255 - i) + ") " + texture.GetPixel(i, 255 - i) + " = " + PictureAt(target.transform, picture, i, 255 - i));
        }
        target.ChangeStatus(TrackableBehaviour.Status.NO_POSE);
        Time.RunFrames(1);
        Console.WriteLine("The page is lost: scanning area shown: " + Shown("ScanningArea") + ", pages on screen: " + MainControlManager.GetMainControlManager().m_NowTagertINScreen.Count);
        SceneManager.LoadScene("StartUIScene");
        Time.RunFrames(1);
        Console.WriteLine("Back on the start screen, back is pressed twice.");
        // A press counts only from the next frame's start, so GetKeyDown is true during exactly
        // the one frame that follows.
        Input.Press(KeyCode.Escape);
        Time.RunFrames(1);
        Console.WriteLine("Toast: " + GameObject.Find("Toast").GetComponent<Text>().text);
        Input.Press(KeyCode.Escape);
        Time.RunFrames(1);
        Console.WriteLine(quit ? "The program quits." : "Still running.");
    }

    /// <summary>
    /// Find returns only objects active in the hierarchy, so an inactive object counts as hidden.
    /// </summary>
    static bool Shown(string name)
    {
        return GameObject.Find(name) != null;
    }

    // The loading bar's text at each frame while it shows.
    static string Bar(string bar, Func<bool> until)
    {
        Text text = GameObject.Find(bar).GetComponent<Text>();
        string shown = SceneManager.GetActiveScene().name + " bar:";
        while (until())
        {
            Time.RunFrames(1);
            // Appends the text only when it is set and differs from the last value appended; texts
            // 10%, 10%, 20% give " 10% 20%".
            shown += text.text == null || shown.EndsWith(" " + text.text) ? "" : " " + text.text;
        }
        return shown;
    }

    // Puts the page 300 units in front of the AR camera, facing it, shifted right by offsetX, and
    // draws what the phone's camera sees: the coloured page on a grey table.
    public static Texture2D ShowPage(Transform target, float offsetX)
    {
        target.localPosition = new Vector3(offsetX, 0, 300);
        // Euler(-90, 0, 0) turns the page's local +z edge to +y and its +y normal to -z, so the
        // page lies across the view with its face toward the camera. Scale 200 makes its unit
        // width the 200 that pageSize gives.
        target.localRotation = Quaternion.Euler(-90, 0, 0);
        target.localScale = new Vector3(200, 200, 200);
        Camera camera = MainControlManager.GetMainControlManager().ARCamera;
        Vector3 low = camera.WorldToScreenPoint(target.localToWorldMatrix.MultiplyPoint3x4(new Vector3(-0.5f, 0, -0.375f)));
        Vector3 high = camera.WorldToScreenPoint(target.localToWorldMatrix.MultiplyPoint3x4(new Vector3(0.5f, 0, 0.375f)));
        Texture2D picture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        // Pixel p lies at x = p % width and y = p / width, the bottom-row-first order GetPixel
        // reads. u and v are its fractions across the page, coloured (u, v, 1 - u) so that each
        // page point has its own colour, with grey outside.
        picture.SetPixels(Enumerable.Range(0, Screen.width * Screen.height).Select(p =>
        {
            float u = (p % Screen.width - low.x) / (high.x - low.x), v = (p / Screen.width - low.y) / (high.y - low.y);
            return u >= 0 && u <= 1 && v >= 0 && v <= 1 ? new Color(u, v, 1 - u) : new Color(0.5f, 0.5f, 0.5f);
        }).ToArray());
        return Camera.devicePicture = picture;
    }

    // The picture's pixel under the page point that the captured texture's pixel (x, y) stands for.
    public static Color PictureAt(Transform target, Texture2D picture, int x, int y)
    {
        // Treats the captured texture as 256 texels each way spanning the page. Texel (128, 127)
        // maps to local (0, 0, -0.375 + 127 * 0.75 / 256), about (0, 0, -0.003).
        Vector3 point = new Vector3(-0.5f + x / 256f, 0, -0.375f + y * 0.75f / 256f);
        Vector3 screen = MainControlManager.GetMainControlManager().ARCamera.WorldToScreenPoint(target.localToWorldMatrix.MultiplyPoint3x4(point));
        return picture.GetPixel((int)screen.x, (int)screen.y);
    }

    public static void Register()
    {
        Screen.SetResolution(640, 360, true);
        SceneManager.Register("SplashScene", () => new GameObject("Splash").AddComponent<SplashController>());
        SceneManager.Register("StartUIScene", BuildStartUIScene);
        SceneManager.Register("LoadingScene", BuildLoadingScene);
        SceneManager.Register("ARScene", BuildARScene);
        // Resources.Register takes this prefab out of the scene list, so Find misses it and scene
        // changes don't destroy it; scripts get clones of it through Instantiate.
        GameObject camera = new GameObject("ARCamera");
        camera.AddComponent<MainControlManager>().isShowScanningArea = true;
        Child(camera, "Camera").AddComponent<Camera>().gameObject.tag = "MainCamera";
        Child(camera, "ScanningArea").AddComponent<MeshRenderer>();
        Resources.Register("ARCamera", camera);
        GameObject canvas = new GameObject("Canvas");
        canvas.AddComponent<ARUIController>();
        Child(canvas, "Image").AddComponent<RawImage>();
        Resources.Register("Canvas", canvas);
        // One target prefab and one model prefab per page, under "ImageTarget/" and "Models/".
        // ModelManager.ShowModels loads "Models/" plus the target name, so both use PageName.
        foreach (TargetType type in Enum.GetValues<TargetType>())
        {
            string name = PageName(type);
            GameObject target = new GameObject(name);
            ImageTargetBehaviour behaviour = target.AddComponent<ImageTargetBehaviour>();
            behaviour.TrackableName = name;
            behaviour.size = pageSize;
            target.AddComponent<ImageEvent>();
            Resources.Register("ImageTarget/" + name, target);
            GameObject model = new GameObject(name);
            model.AddComponent<MeshRenderer>();
            Resources.Register("Models/" + name, model);
        }
    }

    // The page's asset name, as LoadingOnePefabs loads it.
    public static string PageName(TargetType type)
    {
        return type == TargetType.CarWorld ? "carWorld" : type.ToString();
    }

    /// <summary>
    /// The parent is set first, and an inactive child hides all its descendants from Find, since
    /// activeInHierarchy checks each parent.
    /// </summary>
    static GameObject Child(GameObject parent, string name, bool active = true)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.SetActive(active);
        return child;
    }

    public static void BuildStartUIScene()
    {
        GameObject root = new GameObject("StartUIController");
        StartUIController ui = root.AddComponent<StartUIController>();
        ui.StartUI = Child(root, "StartUI");
        ui.ARButton = Child(ui.StartUI, "ARButton", false);
        ui.ARButton.AddComponent<Animator>();
        ui.HelpButton = Child(ui.StartUI, "HelpButton", false);
        ui.HelpButton.AddComponent<Animator>();
        ui.BookInfoUI = Child(root, "BookInfoUI", false);
        ui.Phonevideoclips = new[] { new VideoClip { name = "phone intro", length = 3 }, new VideoClip { name = "phone loop", length = 4 } };
        ui.Ipadvideoclips = new[] { new VideoClip { name = "iPad intro", length = 3 }, new VideoClip { name = "iPad loop", length = 4 } };
        ui.mVideoPlayer = Child(root, "VideoPlayer").AddComponent<VideoPlayer>();
        ui.VideoImage = Child(root, "VideoImage").AddComponent<RawImage>();
        AutoImage auto = Child(root, "Background").AddComponent<AutoImage>();
        auto.NeedAutoImage = new[] { auto.gameObject.AddComponent<Image>() };
        auto.Image16x9 = new[] { new Sprite { name = "background 16x9" } };
        auto.Image4x3 = new[] { new Sprite { name = "background 4x3" } };
    }

    public static void BuildLoadingScene()
    {
        LoadingSceneUI ui = new GameObject("LoadingSceneUI").AddComponent<LoadingSceneUI>();
        ui._progress = ui.gameObject.AddComponent<Text>();
        ui.slider = ui.gameObject.AddComponent<Slider>();
    }

    public static void BuildARScene()
    {
        GameObject root = new GameObject("ARScene");
        LoadingOnePefabs loader = root.AddComponent<LoadingOnePefabs>();
        root.AddComponent<cn.sharesdk.unity3d.ShareSDK>();
        loader.LoadingUI = Child(root, "LoadingUI");
        loader._progress = loader.LoadingUI.AddComponent<Text>();
        loader.slider = loader.LoadingUI.AddComponent<Slider>();
        loader.mTargetType = page;
    }
}
