using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// What the AR scene's loader makes, for the scripts that come after it.
/// </summary>
public static class ControllerUtil
{
    public static RenderTexture renderTexture;//AR相机的渲染纹理
    public static ARUIController mARUIController;
    public static RawImage ARCameraImage;//显示AR相机画面
}
