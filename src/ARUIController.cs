using UnityEngine;

/// <summary>
/// Sits on the Canvas prefab of the AR scene.
/// </summary>
public class ARUIController : MonoBehaviour
{
    public cn.sharesdk.unity3d.ShareSDK ssdk;
}
