using UnityEngine;

/// <summary>
/// Sits on an image target beside ImageEvent. It shows the target's models while the target is
/// tracked and shown, and has the page cut from the camera picture once it is all in view.
/// </summary>
public class MainManager : MonoBehaviour
{
    public enum Image_Scene_Type
    {
        AllIN,//整张图都在屏幕内
        NotAllIN
    }

    public bool hasStart;
    public Image_Scene_Type imageType = Image_Scene_Type.NotAllIN;
    public bool m_isCut;//是否已截图
    public string m_TargetImageName;
    ImageCutManager m_ImageCutManager;
    Vector2 m_ImageTargetSize;
    GetImageInterface m_GetImageInterface;
    ProcessControlInterface m_ProcessControlInterface;
    ModelManager m_ModelManager;

    public void setImageCutManager(ImageCutManager imageCutManager)
    {
        m_ImageCutManager = imageCutManager;
    }
    public ImageCutManager getImageCutManager()
    {
        return m_ImageCutManager;
    }
    public void setTargetName(string targetName)
    {
        m_TargetImageName = targetName;
    }
    public void setImageTargetSize(Vector2 size)
    {
        m_ImageTargetSize = size;
    }
    public Vector2 getImageTargetSize()
    {
        return m_ImageTargetSize;
    }
    public void setGetImageInterface(GetImageInterface getImage)
    {
        m_GetImageInterface = getImage;
    }
    public GetImageInterface getGetImageInterface()
    {
        return m_GetImageInterface;
    }
    public void SetProcessControlInterface(ProcessControlInterface processControl)
    {
        m_ProcessControlInterface = processControl;
    }
    public void InitModelManager<T>() where T : ModelManager, new()
    {
        m_ModelManager = GetComponent<T>();
        if (m_ModelManager == null)
        {
            m_ModelManager = gameObject.AddComponent<T>();
        }
    }

    //识别到图片
    public void StartGame()
    {
        hasStart = true;
        MainControlManager.GetMainControlManager().AddTarget(this);
        Check();
    }

    /// <summary>
    /// Shows this target when it is on screen, not yet shown, and the shown count is under the limit.
    /// </summary>
    public void Check()
    {
        MainControlManager control = MainControlManager.GetMainControlManager();
        if (control.TargetINScreenCount() < control.getMaxINScreenNum() && control.ISTargetINScreen(m_TargetImageName)
            && !control.m_NowTagertShow.ContainsKey(m_TargetImageName))
        {
            control.AddShowTarget(this);
            control.ChangeTarget(this, true);
            m_ModelManager.ShowModels(m_TargetImageName);
            if (m_isCut)
            {
                ChangeAllImage();
            }
            control.ShowScanningAreaWithTransform(transform, m_ImageTargetSize.x, m_ImageTargetSize.y);
        }
    }

    void Update()
    {
        MainControlManager control = MainControlManager.GetMainControlManager();
        if (!hasStart || !control.m_NowTagertShow.ContainsKey(m_TargetImageName))
        {
            return;
        }
        imageType = isAllIN(control.ARCamera) ? Image_Scene_Type.AllIN : Image_Scene_Type.NotAllIN;
        control.ChangeScanningAreaColor(imageType == Image_Scene_Type.AllIN);
        // GetCameraImage clears m_isCut again when the page is not all in view, so a later frame tries again.
        if (!m_isCut)
        {
            m_isCut = true;
            m_ImageCutManager.GetCameraImage();
        }
    }

    /// <summary>
    /// The page's four corners, as ImageCutManager.GetTargetImage places them, must project inside
    /// the screen and in front of the camera.
    /// </summary>
    bool isAllIN(Camera camera)
    {
        float longer = System.Math.Max(m_ImageTargetSize.x, m_ImageTargetSize.y);
        float x = m_ImageTargetSize.x / 2 / longer, z = m_ImageTargetSize.y / 2 / longer;
        for (int i = 0; i < 4; i++)
        {
            Vector3 corner = transform.localToWorldMatrix.MultiplyPoint3x4(new Vector3(i % 2 == 0 ? -x : x, 0, i < 2 ? -z : z));
            Vector3 screen = camera.WorldToScreenPoint(corner);
            if (screen.z <= 0 || screen.x < 0 || screen.y < 0 || screen.x > Screen.width || screen.y > Screen.height)
            {
                return false;
            }
        }
        return true;
    }

    public void ChangeAllImage()
    {
        m_ModelManager.SetTexture(m_ImageCutManager.getTargetTexture());
    }

    //识别图片丢失
    public void MissingGame()
    {
        hasStart = false;
        imageType = Image_Scene_Type.NotAllIN;
        MainControlManager control = MainControlManager.GetMainControlManager();
        // Only a shown target owns the scanning area; a waiting one that RemoveTarget shows frames it again.
        if (control.m_NowTagertShow.ContainsKey(m_TargetImageName))
        {
            control.HideScanningArea();
        }
        control.RemoveTarget(this);
    }

    public void RemoveAllPrefabs()
    {
        m_ModelManager.RemoveModels();
    }

    public void ReSetScene()
    {
        RemoveAllPrefabs();
        m_isCut = false;
    }

    public void CameraChange(bool isFront)
    {
        m_ModelManager.MirrorModels(isFront);
    }
}
