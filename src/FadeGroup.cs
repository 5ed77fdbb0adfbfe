/*
 * Fades the alpha of UI Graphics, or of SpriteRenderers when sprite support is on, between each
 * element's alpha at Init and zero, using unscaled time. Init records per-element data in _data,
 * indexed in parallel with the component array. SetActive fills in start and target alphas, then
 * applies them at once or through the Fade coroutine. Nested FadeGroups are flagged as changed so
 * their next checked SetActive runs even if their own state looks unchanged.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UltimateFishmaster.Utils;

namespace UltimateFishmaster
{
    public sealed class FadeGroup : MonoBehaviour
    {
        [SerializeField] private float _fadeTime = 0.1f;
        [SerializeField] private bool _spriteSupport;
        [SerializeField] private bool _modifyRaycastTarget = true;
        [SerializeField] private bool _enabledAtAwake;
        [SerializeField] private bool _fadeChildsOnly;
        [SerializeField] private float _enableDelay;
        [SerializeField] private float _disableDelay;

        private FadeGroup[] _fadeGroups;
        private Graphic[] _graphics;
        private SpriteRenderer[] _sprites;

        private Data[] _data;

        private bool _isInited;
        private bool _enabled;
        private bool _changed;
        public float FadeTime { get { return _fadeTime; } }
        public bool Enabled { get { return _enabled; } }

        // ReSharper disable once UnusedMember.Local
        private void Awake()
        {
            Init(false);
        }

        /// <summary>
        /// Runs once unless forced. Forcing re-reads the components and takes their current alphas
        /// as the shown values, so forcing mid-fade records faded alphas. The object is switched on
        /// here because hiding is done by alpha, not by deactivation.
        /// </summary>
        public void Init(bool force)
        {
            if (!force && _isInited) return;
            _isInited = true;

            gameObject.SetActive(true);

            if (_spriteSupport)
            {
                // Passing true to GetComponentsInChildren includes inactive children, so they fade
                // too.
                _sprites = _fadeChildsOnly ? GameObjectUtils.GetComponentsOnlyInChildren<SpriteRenderer>(this) : GetComponentsInChildren<SpriteRenderer>(true);
                _fadeGroups = GameObjectUtils.GetComponentsOnlyInChildren<FadeGroup>(this);

                _data = new Data[_sprites.Length];
                for (int i = 0; i < _data.Length; i++)
                {
                    _data[i] = new Data { initalAlpha = _sprites[i].color.a };
                }
            }
            else
            {
                _graphics = _fadeChildsOnly ? GameObjectUtils.GetComponentsOnlyInChildren<Graphic>(this) : GetComponentsInChildren<Graphic>(true);
                _fadeGroups = GameObjectUtils.GetComponentsOnlyInChildren<FadeGroup>(this);

                _data = new Data[_graphics.Length];
                for (int i = 0; i < _data.Length; i++)
                {
                    _data[i] = new Data { initalAlpha = _graphics[i].color.a, raycastTarget = _graphics[i].raycastTarget };
                }
            }

            // Applies the starting state without animation; with _enabledAtAwake off, everything
            // sits at alpha 0 right after Init.
            SetActive(_enabledAtAwake, true);
        }

        /// <summary>
        /// With check set, a call asking for the current state is skipped unless a parent group has
        /// flagged this one. StopAllCoroutines cancels any running fade, and start alphas are read
        /// from the current colours, so a reversed fade continues from where the old one stopped.
        /// </summary>
        public void SetActive(bool enabled, bool immediately, bool check = false)
        {
            Init(false);
            if (check && !_changed && _enabled == enabled) return;

            _changed = false;
            _enabled = enabled;
            StopAllCoroutines();

            if (_spriteSupport)
            {
                for (int i = 0; i < _sprites.Length; i++)
                {
                    _data[i].startAlpha = _sprites[i].color.a;
                    _data[i].targetAlpha = enabled ? _data[i].initalAlpha : 0;
                }
            }
            else
            {
                for (int i = 0; i < _graphics.Length; i++)
                {
                    _data[i].startAlpha = _graphics[i].color.a;
                    _data[i].targetAlpha = enabled ? _data[i].initalAlpha : 0;

                    if (_modifyRaycastTarget)
                    {
                        // Raycasts switch immediately rather than at the end of the fade: on when
                        // showing, if the element originally accepted them, and off when hiding.
                        _graphics[i].raycastTarget = enabled && _data[i].raycastTarget;
                    }
                }
            }

            if (immediately)
            {
                SetTargetAlpha();
            }
            else
            {
                StartCoroutine(Fade(enabled));
            }

            for (int i = 0; i < _fadeGroups.Length; i++)
            {
                _fadeGroups[i]._changed = true;
            }
        }

        /// <summary>
        /// timer / _fadeTime runs from 0 to 1. A 0.1 s fade at 60 fps takes about six frames.
        /// Mathf.Lerp clamps an overshooting last step, and SetTargetAlpha sets the exact end
        /// value. A fade time of 0 skips the loop entirely.
        /// </summary>
        private IEnumerator Fade(bool enabled)
        {
            float timer = 0;
            // The delay, like the fade below, runs in unscaled time.
            yield return new WaitForSecondsRealtime(enabled ? _enableDelay : _disableDelay);

            while (timer < _fadeTime)
            {
                // Each step runs at the end of a frame and adds that frame's unscaled delta.
                yield return new WaitForEndOfFrame();
                timer += Time.unscaledDeltaTime;

                if (_spriteSupport)
                {
                    for (int i = 0; i < _sprites.Length; i++)
                    {
                        Color color = _sprites[i].color;
                        color.a = Mathf.Lerp(_data[i].startAlpha, _data[i].targetAlpha, timer / _fadeTime);
                        _sprites[i].color = color;
                    }
                }
                else
                {
                    for (int i = 0; i < _graphics.Length; i++)
                    {
                        Color color = _graphics[i].color;
                        color.a = Mathf.Lerp(_data[i].startAlpha, _data[i].targetAlpha, timer / _fadeTime);
                        _graphics[i].color = color;
                    }
                }
            }

            SetTargetAlpha();
        }

        /// <summary>
        /// Only alpha is written; the RGB values are left untouched.
        /// </summary>
        private void SetTargetAlpha()
        {
            if (_spriteSupport)
            {
                for (int i = 0; i < _sprites.Length; i++)
                {
                    Color color = _sprites[i].color;
                    color.a = _data[i].targetAlpha;
                    _sprites[i].color = color;
                }
            }
            else
            {
                for (int i = 0; i < _graphics.Length; i++)
                {
                    Color color = _graphics[i].color;
                    color.a = _data[i].targetAlpha;
                    _graphics[i].color = color;
                }
            }
        }

        /// <summary>
        /// One entry per faded component at the same index. initalAlpha is the shown alpha,
        /// startAlpha and targetAlpha bound the current fade, and raycastTarget is the element's
        /// original flag.
        /// </summary>
        private struct Data
        {
            public float initalAlpha;
            public float startAlpha;
            public float targetAlpha;
            public bool raycastTarget;
        }
    }
}
