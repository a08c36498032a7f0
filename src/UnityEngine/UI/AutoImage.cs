/*
 * Picks one of two sprite sets by screen aspect ratio at Start and assigns it to the listed
 * images. Ratios of 1.6 or more get the 16x9 set.
 */
using UnityEngine;
using UnityEngine.UI;
namespace UnityEngine.UI
{
    public class AutoImage : MonoBehaviour
    {
        public Image[] NeedAutoImage;
        public Sprite[] Image16x9;
        public Sprite[] Image4x3;
        private float widthxheight;


        // Use this for initialization
        void Start()
        {
            widthxheight = (float)Screen.width / Screen.height;
            AutoImageChange(widthxheight);
        }

        void AutoImageChange(float m_ratio)
        {
            if (m_ratio >= 1.6)
            {
                ChangeImageSprite(Image16x9);
            }
            else
            {
                ChangeImageSprite(Image4x3);
            }
        }

        /// <summary>
        /// Sprites are matched by index, so each sprite array must have at least as many entries as
        /// NeedAutoImage.
        /// </summary>
        void ChangeImageSprite(Sprite[] m_sprite)
        {
            for (int i = 0; i < NeedAutoImage.Length; i++)
            {
                NeedAutoImage[i].sprite = m_sprite[i];
            }
        }
    }

}
