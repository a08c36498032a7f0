/*
 * Grabs a screen-sized copy of the AR view and resamples the part of it covered by the image
 * target into a small square texture. GetCameraImage allocates m_text and has the
 * GetImageInterface fill it. GetTargetImage then walks a grid over the target's local rectangle,
 * maps each sample through this object's transform and the eye camera to a screen pixel, and reads
 * that pixel's color from m_text. The result is kept in m_TargetTexture, and MainManager is told
 * through ChangeAllImage.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageCutManager : MonoBehaviour
{
    [HideInInspector]
    public Texture2D m_text;
    Texture2D m_TargetTexture;
    Camera m_eyeCamera;
    //截图比例，2为1/2
    public static int scale = 2;

    public Texture2D getTargetTexture()
    {
        return m_TargetTexture;
    }

    void Start()
    {
        GameObject ProxyCameraObject = GameObject.Find("ARCamera");
        m_eyeCamera = ProxyCameraObject.GetComponentInChildren<Camera>();
    }



    public void GetCameraImage()
    {
        MainManager main = GetComponent<MainManager>();
        if (main.hasStart&&main.imageType == MainManager.Image_Scene_Type.AllIN)
        {

            if (m_text)
            {
                DestroyImmediate(m_text, true);
            }
            // m_text must exist before getScreenImage runs, because that call reads the rendered
            // frame into this texture. The previous texture is destroyed first so repeated
            // captures do not pile up textures.
            m_text = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
            main.getGetImageInterface().getScreenImage();
            GetTargetImage();
        }
        else
        {
            // When the scene has not started or is not in AllIN mode, no capture happens and
            // m_isCut is reset.
            main.m_isCut = false;
        }

    }

    void GetTargetImage()
    {
        if (m_TargetTexture)
        {
            DestroyImmediate(m_TargetTexture, true);
        }
        // scale is static, so every instance shares it: with 2 the output is 256 by 256.
        m_TargetTexture = new Texture2D(512 / scale, 512 / scale, TextureFormat.RGB24, true);
        Vector2 m_targetScale = GetComponent<MainManager>().getImageTargetSize();
        Vector3 m_point, m_point1;
        // The longer side of the target spans one local unit and the shorter side is scaled to
        // keep its ratio; for example, size (200, 100) gives corners (-0.5, 0, -0.25) and (0.5, 0,
        // 0.25).
        if (m_targetScale.x > m_targetScale.y)
        {
            m_point = new Vector3(-0.5f, 0, -m_targetScale.y / 2 / m_targetScale.x);
            m_point1 = new Vector3(0.5f, 0, m_targetScale.y / 2 / m_targetScale.x);
        }
        else
        {
            m_point = new Vector3(-m_targetScale.x / 2 / m_targetScale.y, 0, -0.5f);
            m_point1 = new Vector3(m_targetScale.x / 2 / m_targetScale.y, 0, 0.5f);
        }
        m_TargetTexture.SetPixels(getPointsColor(m_point, m_point1, 512 / scale, 512 / scale));
        m_TargetTexture.Apply();
        GetComponent<MainManager>().ChangeAllImage();
    }
    public Color getPointColor(Vector3 m_point)
    {
        // m_eyeCamera comes from the same ARCamera lookup as the camera the capture copies, so
        // projecting the world point gives the matching pixel in m_text; the int cast truncates
        // the float screen coordinates.
        Vector3 screenposition = m_eyeCamera.WorldToScreenPoint(m_point);
        Color m_color = m_text.GetPixel((int)screenposition.x, (int)screenposition.y);

        return m_color;
    }
    public Color[] getPointsColor(Vector3 m_point, Vector3 m_point1, int width, int height)
    {
        Color[] m_colors = new Color[width * height];
        int count = 0;
        float differenceX = m_point1.x - m_point.x;
        float differenceZ = m_point1.z - m_point.z;
        // Step per output pixel: a span of 1.0 over 256 pixels is about 0.0039. Since j < width,
        // the last sample stops one step short of m_point1.
        float stepX = differenceX / width;
        float stepZ = differenceZ / height;
        // Rows advance along local z and columns along local x, filling the array row by row in
        // the order SetPixels reads it.
        for (int i = 0; i < height; i++)
        {
            for (int j = 0; j < width; j++)
            {
                Vector3 offset = new Vector3(j * stepX, 0, i * stepZ);
                Vector3 m_newpoint = m_point + offset;
                // Samples are defined in this object's local space, so the grid follows the
                // tracked target's position, rotation and scale.
                Vector3 m_changePoint = gameObject.transform.localToWorldMatrix.MultiplyPoint3x4(m_newpoint);
                m_colors[count] = getPointColor(m_changePoint);
                count++;
            }
        }
        return m_colors;
    }
}
