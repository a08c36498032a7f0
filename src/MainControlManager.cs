/*
 * Keeps one shared registry of the MainManager instances for image targets, keyed by target image
 * name, in three dictionaries: targets that have been activated, targets currently in screen, and
 * targets currently showing. Each MainManager enters and leaves these through the Add, Remove and
 * Change methods. Any removal from the showing set makes every in-screen entry run Check again.
 * The class also finds the AR camera used for captures, passes camera switches and resets on to
 * every activated target, and places and colors an optional scanning-area marker over a target.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MainControlManager : MonoBehaviour
{


    /// <summary>
    /// This static instance is reached through GetMainControlManager; Start and
    /// SetMainControlManager overwrite it with the calling instance.
    /// </summary>
    private static MainControlManager mainControlManager;
    private int MaxINScreenNum = 1;
    public Dictionary<string, MainManager> m_NowTagert;//当前显示的物体
    public Dictionary<string, MainManager> m_NowTagertINScreen;//当前在屏幕中显示
    public Dictionary<string, MainManager> m_NowTagertShow;//当前正在显示的物体
    public Camera ARCamera;//ImageCalculationFramework中的ARcamera
    public bool isShowScanningArea;//识别框是否显示
    public GameObject m_ScanningArea;//识别框

    /// <summary>
    /// 设置屏幕上显示的极限最大个数
    /// </summary>
    /// <param name="num">设置的物体个数</param>
    public void setMaxINScreenNum(int num)
    {
        MaxINScreenNum = num;
    }
    /// <summary>
    /// 获取当前MaxINScreenNum值
    /// </summary>
    /// <returns></returns>
    public int getMaxINScreenNum()
    {
        return MaxINScreenNum;
    }


    /// <summary>
    /// 需要在Awake方法中将MainControlManager传入，不然与首次调用会报错
    /// </summary>
    public void SetMainControlManager()
    {
        mainControlManager = this;
    }
    /// <summary>
    /// If nothing has set the instance yet, it is looked up on the GameObject named ARCamera, so a
    /// call made before Start still works when the component sits there.
    /// </summary>
    public static MainControlManager GetMainControlManager()
    {
        if (mainControlManager == null)
        {
            mainControlManager = GameObject.Find("ARCamera").GetComponent<MainControlManager>();
        }
        return mainControlManager;

    }
    void Start()
    {
        mainControlManager = this;
        // Start creates the dictionaries that are still null and keeps entries added before it, as
        // the methods below do.
        m_NowTagert = m_NowTagert ?? new Dictionary<string, MainManager>();
        m_NowTagertINScreen = m_NowTagertINScreen ?? new Dictionary<string, MainManager>();
        m_NowTagertShow = m_NowTagertShow ?? new Dictionary<string, MainManager>();
        if (isShowScanningArea)
        {
            m_ScanningArea = GameObject.Find("ScanningArea");
            // The marker is found by name and kept hidden until ShowScanningAreaWithTransform is
            // called. With isShowScanningArea false it stays unassigned, and the show, hide and
            // color methods do nothing.
            m_ScanningArea.SetActive(false);
        }
        ARCamera = GameObject.Find("ARCamera").GetComponentInChildren<Camera>();
    }

    /// <summary>
    /// Registers a target as activated. Returns true when the name was already present and false
    /// when it was just added. With isHideOthers, RemoveAllPrefabs first runs on every entry,
    /// including mTagert itself if it is already registered.
    /// </summary>
    public bool ChangeTarget(MainManager mTagert, bool isHideOthers)
    {
        if (m_NowTagert == null)
        {
            m_NowTagert = new Dictionary<string, MainManager>();
        }
        if (isHideOthers)
        {
            //清除其他物体
            foreach (KeyValuePair<String, MainManager> kvp in m_NowTagert)
            {
                kvp.Value.RemoveAllPrefabs();

            }
        }
        if (m_NowTagert.ContainsKey(mTagert.m_TargetImageName))
        {
            return true;
        }
        else
        {
            m_NowTagert.Add(mTagert.m_TargetImageName, mTagert);
            return false;
        }

    }
    /// <summary>
    /// Adding a name that is already present leaves the dictionary unchanged.
    /// </summary>
    public void AddTarget(MainManager mTagert)
    {
        if (m_NowTagertINScreen == null)
        {
            m_NowTagertINScreen = new Dictionary<string, MainManager>();
        }
        if (!m_NowTagertINScreen.ContainsKey(mTagert.m_TargetImageName))
        {
            m_NowTagertINScreen.Add(mTagert.m_TargetImageName, mTagert);
        }
    }
    public void AddShowTarget(MainManager mTagert)
    {
        if (m_NowTagertShow == null)
        {
            m_NowTagertShow = new Dictionary<string, MainManager>();
        }
        if (!m_NowTagertShow.ContainsKey(mTagert.m_TargetImageName))
        {
            m_NowTagertShow.Add(mTagert.m_TargetImageName, mTagert);
        }
    }
    /// <summary>
    /// After the name leaves the showing set, every target still in the in-screen set runs Check
    /// again.
    /// </summary>
    public void RemoveShowTarget(MainManager mTagert)
    {
        if (m_NowTagertShow != null && mTagert.m_TargetImageName != null)
        {
            if (m_NowTagertShow.ContainsKey(mTagert.m_TargetImageName))
            {
                m_NowTagertShow.Remove(mTagert.m_TargetImageName);
            }

            foreach (KeyValuePair<String, MainManager> kvp in m_NowTagertINScreen)
            {
                kvp.Value.Check();

            }
        }

    }
    /// <summary>
    /// Removing a target from the in-screen set also removes it from the showing set and triggers
    /// the Check pass there.
    /// </summary>
    public void RemoveTarget(MainManager mTagert)
    {
        if (m_NowTagertINScreen != null && mTagert.m_TargetImageName != null)
        {
            if (m_NowTagertINScreen.ContainsKey(mTagert.m_TargetImageName))
            {
                m_NowTagertINScreen.Remove(mTagert.m_TargetImageName);
            }
            RemoveShowTarget(mTagert);
        }
    }
    public bool ISTargetINScreen(string mTagert)
    {
        if (m_NowTagertINScreen.ContainsKey(mTagert))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Returns the size of the showing set, m_NowTagertShow.
    /// </summary>
    public int TargetINScreenCount()
    {
        if (m_NowTagertShow == null)
        {
            m_NowTagertShow = new Dictionary<string, MainManager>();
        }
        return m_NowTagertShow.Count;
    }
    /// <summary>
    /// Calls ReSetScene on every activated target, then empties the activated and showing sets. The
    /// in-screen set is kept, and its members then run Check.
    /// </summary>
    public void reSetAll()
    {
        if (m_NowTagert != null)
        {
            foreach (KeyValuePair<string, MainManager> kvp in m_NowTagert)
            {
                kvp.Value.ReSetScene();
            }
            m_NowTagertShow?.Clear();
            m_NowTagert.Clear();
        }
        if (m_NowTagertINScreen != null)
        {
            foreach (KeyValuePair<String, MainManager> kvp in m_NowTagertINScreen)
            {
                kvp.Value.Check();

            }
        }
    }
    public void ChangeCamera(bool isFront)
    {
        if (m_NowTagert != null)
        {
            foreach (KeyValuePair<String, MainManager> kvp in m_NowTagert)
            {
                kvp.Value.CameraChange(isFront);

            }
        }
    }

    public void ShowScanningAreaWithTransform(Transform targetTransform, float sizex, float sizey)
    {
        if (m_ScanningArea != null && isShowScanningArea)
        {
            m_ScanningArea.SetActive(true);
            m_ScanningArea.transform.localPosition = targetTransform.localPosition;
            m_ScanningArea.transform.localRotation = targetTransform.localRotation;
            // The marker's local scale is the target size divided by ten; for example, a size of
            // 200 by 100 gives a scale of 20 on x and 10 on z. It copies the target's local
            // position and rotation, so it lines up when both objects share a parent.
            m_ScanningArea.transform.localScale = new Vector3(sizex / 10.0f, 1f, sizey / 10.0f);
        }
    }
    public void HideScanningArea()
    {
        if (m_ScanningArea != null && isShowScanningArea)
        {
            m_ScanningArea.SetActive(false);
        }
    }

    /// <summary>
    /// An alpha of 190 out of 255 keeps the marker partly transparent. The color with full green
    /// marks the not-all-in case, and the blue one marks the all-in case.
    /// </summary>
    public void ChangeScanningAreaColor(bool isAllIn)
    {
        if (isShowScanningArea)
        {
            if (!isAllIn)
            {
                m_ScanningArea.GetComponent<MeshRenderer>().material.color = new Color32(0, 255, 255, 190);
            }
            else
            {
                m_ScanningArea.GetComponent<MeshRenderer>().material.color = new Color32(9, 0, 255, 190);
            }

        }
    }
}
