// Stand-in for ShareSDK, the social sharing kit: the component LoadingOnePefabs hands to the AR UI.
namespace cn.sharesdk.unity3d
{
    public class ShareSDK : UnityEngine.MonoBehaviour { }
}
