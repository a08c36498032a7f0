/*
 * Bridges Vuforia tracking events to the MainManager on the same GameObject and provides the
 * screen capture that ImageCutManager samples. Start makes sure MainManager and ImageCutManager
 * exist. It then hands MainManager the target's name, its size, this object as the capture source,
 * and a ModelManager. Tracking changes become StartGame or MissingGame calls, and getScreenImage
 * renders one frame offscreen into the cut manager's m_text.
 */
using UnityEngine;

public class ImageEvent : MonoBehaviour, Vuforia.ITrackableEventHandler, GetImageInterface
{

    protected Vuforia.TrackableBehaviour mTrackableBehaviour;//当前识别图片信息
    protected MainManager m_main;
    protected bool isTest;
    protected virtual void Start()
    {
        mTrackableBehaviour = GetComponent<Vuforia.TrackableBehaviour>();
        if (mTrackableBehaviour)
        {
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
        // Components are reused when present and added otherwise, so this script works whether or
        // not MainManager and ImageCutManager were placed by hand.
        MainManager thismain = GetComponent<MainManager>();
        if (thismain == null)
        {
            m_main = gameObject.AddComponent<MainManager>();
        }
        else
        {
            m_main = thismain;
        }

        if (GetComponent<ImageCutManager>() == null)
        {
            gameObject.AddComponent<ImageCutManager>();
        }
        m_main.setImageCutManager(GetComponent<ImageCutManager>());
        m_main.setTargetName(mTrackableBehaviour.TrackableName);
        m_main.setImageTargetSize(GetComponent<Vuforia.ImageTargetBehaviour>().GetSize());
        m_main.setGetImageInterface(this);
        m_main.SetProcessControlInterface(null);
        m_main.InitModelManager<ModelManager>();
    }

    public void OnTrackableStateChanged(Vuforia.TrackableBehaviour.Status previousStatus, Vuforia.TrackableBehaviour.Status newStatus)
    {

        // Any status other than these three counts as lost, so MissingGame runs for it.
        if (newStatus == Vuforia.TrackableBehaviour.Status.DETECTED
                  || newStatus == Vuforia.TrackableBehaviour.Status.TRACKED
                  || newStatus == Vuforia.TrackableBehaviour.Status.EXTENDED_TRACKED)
        {
            OnTrackingFound();
        }
        else
        {
            OnTrackingLost();
        }
    }
    public virtual void OnTrackingFound()
    {
        Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
        if (m_main == null)
        {
            return;
        }
        m_main.StartGame();
    }
    //识别图像失去时
    public virtual void OnTrackingLost()
    {
        Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");

        if (m_main == null)
        {
            return;
        }
        m_main.MissingGame();
    }

    //获取屏幕图像
    public void getScreenImage()
    {
        // Builds a temporary camera with the AR camera's settings and renders one frame into a
        // screen-sized RenderTexture. It then copies that frame into ImageCutManager.m_text, which
        // must already be allocated at screen size.
        GameObject m_object = new GameObject("__cam");
        Camera m_cam = m_object.AddComponent<Camera>();
        m_object.transform.parent = this.transform.parent;
        m_cam.hideFlags = HideFlags.HideAndDontSave;
        m_cam.CopyFrom(MainControlManager.GetMainControlManager().ARCamera);
        m_cam.depth = 0;
        // This is set after CopyFrom, which would otherwise overwrite it; the mask 31 keeps layers
        // 0 through 4.
        m_cam.cullingMask = 31;
        RenderTexture m_renderTexture = new RenderTexture(Screen.width, Screen.height, -50);
        m_cam.targetTexture = m_renderTexture;
        m_cam.Render();
        // ReadPixels reads from the active RenderTexture, so the offscreen target is made active
        // before the copy and the main camera's target is restored afterward.
        RenderTexture.active = m_renderTexture;
        m_main.getImageCutManager().m_text.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        m_main.getImageCutManager().m_text.Apply();
        RenderTexture.active = Camera.main.targetTexture;
        // The camera object, the camera component and the RenderTexture are all destroyed here, so
        // none of the capture objects outlive the call.
        DestroyImmediate(m_object, true);
        m_object = null;
        DestroyImmediate(m_cam, true);
        m_cam = null;
        DestroyImmediate(m_renderTexture, true);
        m_renderTexture = null;
    }
}
