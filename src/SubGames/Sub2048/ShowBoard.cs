/*
 * Visual face of a card: an icon, recolorable images, a value text and effect images. Properties
 * push text, color and sprite into those components. The generate and merge animations raise a
 * UnityEvent and optionally scale root back to 1 with DOTween. The push animation pins the pivot
 * to the side facing the move, punches the scale along that axis, and re-centers the pivot when it
 * completes. VFX_Shine swaps in a shine material for a short time and then clears it.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace EvlaLio.SubGames.Sub2048
{
    public class ShowBoard : MonoBehaviour
    {
        [Header("预制")] public RectTransform root;
        public Image img_icon;
        public List<Image> color_Images;
        public TMPro.TMP_Text text_value;
        public List<Image> vfx_Images;

        public string cardName;
        public UnityEvent evt_onGenerateAnimation;
        public UnityEvent evt_onMergeAnimation;

        /// <summary>
        /// Writing this field directly skips the recoloring that mainColor's setter does.
        /// </summary>
        [HideInInspector] public Color _mainColor;

        public string valueString
        {
            get { return text_value?.text; }
            set { text_value.text = value; }
        }

        public Color mainColor
        {
            get { return _mainColor; }
            set
            {
                _mainColor = value;
                // Every non-null image in color_Images gets the color. Null entries are skipped.
                foreach (var img in color_Images)
                {
                    if (img)
                    {
                        img.color = mainColor;
                    }
                }
            }
        }

        public Sprite sprite_icon
        {
            get
            {
                if (img_icon)
                {
                    return img_icon.sprite;
                }

                return null;
            }
            set
            {
                if (img_icon)
                {
                    img_icon.sprite = value;
                }
            }
        }

        public bool useDefualtDoTweenAnimation = true;
        public float duration = 0.2f;
        /// <summary>
        /// Static and negative, so each powerLevel step adds 0.02 more shrink on every board.
        /// powerLevel 2 turns the horizontal -0.05 into -0.09.
        /// </summary>
        public static float power = -0.02f;


        public virtual void PlayGenerateAnimation()
        {
            evt_onGenerateAnimation?.Invoke();
            if (useDefualtDoTweenAnimation)
            {
                // The scale is reset first so From() tweens from 0 up to 1, even after an
                // interrupted animation.
                root.transform.localScale = Vector3.one;
                root.transform.DOScale(0, duration).From();
            }
        }

        public virtual void PlayMergeAnimation()
        {
            evt_onMergeAnimation?.Invoke();
            if (useDefualtDoTweenAnimation)
            {
                root.transform.localScale = Vector3.one;
                // Tweens from 1.2 down to 1, which reads as a pop on merge.
                root.transform.DOScale(1.2f, duration).From();
            }
        }

        #region 推挤动画

        public virtual void PlayDoungAnimation(MoveDirection _dir, int powerLevel = 0)
        {
            // Animates this object's RectTransform, not root.
            RectTransform rectTr = GetComponent<RectTransform>();

            Vector2 dirVector = Vector2.zero;
            switch (_dir)
            {
                case MoveDirection.Up:
                    dirVector = new Vector2(0, 1);
                    break;
                case MoveDirection.Down:
                    dirVector = new Vector2(0, -1);
                    break;
                case MoveDirection.Left:
                    dirVector = new Vector2(-1, 0);
                    break;
                case MoveDirection.Right:
                    dirVector = new Vector2(1, 0);
                    break;
            }

            // The pivot moves to the edge facing the move. Up gives (0,0.5)+(0.5,0.5) = (0.5,1),
            // and Right gives (1,0.5).
            rectTr.pivot = dirVector / 2 + 0.5f * Vector2.one;

            rectTr.localScale = Vector3.one;
            // The negative punch applies only along the move axis, with a base of -0.05
            // horizontally and -0.1 vertically, over 0.2 s with vibrato 12 and elasticity 1.
            rectTr.DOPunchScale(
                    new Vector3(Mathf.Abs(dirVector.x) * (-0.05f + power * powerLevel),
                        Mathf.Abs(dirVector.y) * (-0.1f + power * powerLevel),
                        0), 0.2f,
                    12, 1)
                .onComplete +=
                () =>
                {
                    rectTr.pivot = new Vector2(0.5f, 0.5f);
                };
        }


        /// <summary>
        /// The parameter named power hides the static field inside this method and is passed on as
        /// powerLevel.
        /// </summary>
        public virtual void PlayDoungAnimation(Vector2Int dir, int power = 0)
        {
            MoveDirection _dir = MoveDirection.Up;
            if (dir.x == 0)
            {
                // A zero x uses the sign of y, so (0,0) maps to Down. A nonzero x wins over y, so
                // (1,1) maps to Right.
                _dir = dir.y > 0 ? MoveDirection.Up : MoveDirection.Down;
            }
            else
            {
                _dir = dir.x > 0 ? MoveDirection.Right : MoveDirection.Left;
            }

            PlayDoungAnimation(_dir, power);
        }

        #endregion

        #region 增强效果

        /// <summary>
        /// 发光效果
        /// </summary>
        public virtual async void VFX_Shine(float times = 0.2f)
        {
            foreach (var im in vfx_Images)
            {
                // Every vfx image gets the shared shine material from SpriteEffectLibrary.
                im.material = SpriteEffectLibrary.instance.mtr_shine;
            }

            await new WaitForSeconds(times);
            //清除
            foreach (var im in vfx_Images)
            {
                // Setting the material to null returns each image to Unity's default UI material.
                im.material = null;
            }
        }

        IEnumerator IE_Timer(float time, UnityAction unityAction)
        {
            yield return new WaitForSeconds(time);
            unityAction?.Invoke();
        }

        #endregion
    }
}
