using UnityEngine;

/// <summary>
/// Shows the models of one image target, on the target.
/// </summary>
public class ModelManager : MonoBehaviour
{
    GameObject m_model;
    bool m_isFront;

    public void ShowModels(string targetName)
    {
        m_model = Instantiate(Resources.Load("Models/" + targetName)) as GameObject;
        m_model.transform.parent = transform;
        MirrorModels(m_isFront);
    }

    public void RemoveModels()
    {
        Destroy(m_model);
    }

    public void SetTexture(Texture2D texture)
    {
        if (m_model)
        {
            m_model.GetComponentInChildren<MeshRenderer>().material.mainTexture = texture;
        }
    }

    /// <summary>
    /// The front camera's picture is mirrored, so the models are mirrored on x to match it.
    /// </summary>
    public void MirrorModels(bool isFront)
    {
        m_isFront = isFront;
        if (m_model)
        {
            Vector3 scale = m_model.transform.localScale;
            scale.x = System.Math.Abs(scale.x) * (isFront ? -1 : 1);
            m_model.transform.localScale = scale;
        }
    }
}
