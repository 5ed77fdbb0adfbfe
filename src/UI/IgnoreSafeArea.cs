/*
 * Stretches this RectTransform outward past a referenced safe-area rect, so it also covers the
 * screen strips the safe area leaves out. A refit runs when the object is enabled or started, and
 * again whenever the ad banner's visibility changes. Every refit goes through Initialize, which
 * starts a coroutine that waits two end-of-frame points and then copies the safe area's offsets
 * and anchors, mirrored outward. The _addedBottomOffset flag records whether the last refit saw
 * the banner shown, so Update can react once to each show or hide instead of on every frame.
 */
using System.Collections;
using UnityEngine;
using UltimateFishmaster.Utils;

namespace UltimateFishmaster.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class IgnoreSafeArea : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _safeArea = default;

        /// <summary>
        /// Set when a refit is triggered for a shown banner and cleared when Update sees the banner
        /// gone; comparing it with IsBannerShow lets Update refit once per change.
        /// </summary>
        private bool _addedBottomOffset;

        private void Awake()
        {
            // Only banner shows arrive as events; a banner being hidden is caught by the polling
            // in Update.
            AdsMediationManager.Instance.OnBannerShow.AddListener(OnShowBottomBanner);
        }

        private void Start()
        {
            Initialize();
            
            // A banner already showing at start triggers a second refit through
            // OnShowBottomBanner, so the flag is set and Update does not refit again on the next
            // frame.
            if (AdsMediationManager.Instance.IsBannerShow)
            {
                OnShowBottomBanner();
            }
            
        }
        
        private void Update()
        {
            // Polling catches a banner shown without the event, for example before Awake
            // subscribed.
            if (AdsMediationManager.Instance.IsBannerShow && _addedBottomOffset == false)
            {
                OnShowBottomBanner();
            }
            
            // Clearing the flag before refitting means this branch runs once per hide.
            if (AdsMediationManager.Instance.IsBannerShow == false && _addedBottomOffset == true)
            {
                _addedBottomOffset = false;
                Initialize();
            }
        }

        private void OnShowBottomBanner()
        {
            _addedBottomOffset = true;
            Initialize();
        }

        private void OnEnable()
        {
            Initialize();
        }

        private void Initialize()
        {
            // StartCoroutine cannot run on an inactive object, so the refit is skipped here, and
            // OnEnable refits once the object becomes active.
            if (gameObject.activeInHierarchy == false)
            {
                return;
            }

            StartCoroutine(NextFrame());
        }

        private IEnumerator NextFrame()
        {
            // The two end-of-frame waits delay the copy until two frames have finished, so it
            // reads the safe area's rect after those frames' layout.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            RectTransform r = GetComponent<RectTransform>();
            
            // The safe area's offsets become inward inset distances, with offsetMax negated; for
            // example offsetMin (10, 20) and offsetMax (-10, -30) give left 10, bottom 20, right
            // 10 and top 30, so this rect gets offsetMin (-10, -20) and offsetMax (10, 30).
            float left = _safeArea.offsetMin.x;
            float bottom = _safeArea.offsetMin.y;
            float right = -_safeArea.offsetMax.x;
            float top = -_safeArea.offsetMax.y;

            r.offsetMin = new Vector2(-left, -bottom);
            r.offsetMax = new Vector2(right, top);

            // Horizontal anchors span the full width, and the vertical anchors mirror the safe
            // area's outward with 0.01 extra; safe anchors 0.05 and 0.95 give -0.06 and 1.06.
            r.anchorMin = new Vector2(0, -_safeArea.anchorMin.y - 0.01f);
            r.anchorMax = new Vector2(1, 1 + (1 - _safeArea.anchorMax.y) + 0.01f);
        }
    }
}
