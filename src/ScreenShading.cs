/*
 * Tints every SpriteRenderer and ColorObject under the Main object with a colour blended between
 * two colours. SetShadingColor sets the pair and the progress. UpdateColor advances progress by
 * deltaTime/workTime and, every TimeStep seconds, applies the blend: ColorObjects at once, and
 * sprites through a coroutine on Main that spreads them over frames. Sprites that have a
 * ColorObject, or sit on the IgnoreShading layer, are left out. Update does nothing before
 * Initialize.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UltimateFishmaster
{
    public sealed class ScreenShading
    {
        /// <summary>
        /// Colour is applied at most once per 0.1 s of deltaTime, and one application's sprite
        /// writes are spread over about that span.
        /// </summary>
        private const float TimeStep = 0.1f;

        private SpriteRenderer[] _spriteRendererLayers;
        private ColorObject[] _colorObjects;

        private bool _isUpdateShading;
        private bool _isInitialized;

        private float _blendProgress;
        private float _speedShading;

        private Color _shadingColor;
        private Color _startColor;
        private Color _currentColor;

        private float _time;

        private Coroutine _setColorCoroutine;
        public Color CurrentColor { get { return _currentColor; } }

        public void Initialize()
        {
            RefreshObjectsList();
            _currentColor = Color.white;
            _isInitialized = true;
        }

        /// <summary>
        /// Needs a Main object in the scene; the searches include inactive children. Sprites that
        /// carry a ColorObject are dropped so they are tinted only through that object.
        /// </summary>
        public void RefreshObjectsList()
        {
            _colorObjects = GetColorObjects();
            SpriteRenderer[] renderers = GetSprites();
            List<SpriteRenderer> list = new List<SpriteRenderer>();

            for (int i = 0; i < renderers.Length; i++)
            {
                if (renderers[i].GetComponent<ColorObject>() != null)
                    continue;

                list.Add(renderers[i]);
            }

            _spriteRendererLayers = list.ToArray();

            // Ignored sprites become null slots rather than being removed; the sprite loop skips
            // nulls.
            RemoveIgnoreSprites();
        }

        /// <summary>
        /// Setting _time past TimeStep makes the following UpdateColor apply the colour
        /// immediately.
        /// </summary>
        public void RefreshColor()
        {
            _time = TimeStep + Time.deltaTime;
            UpdateColor();
        }

        public void SetShadingColor(Color startColor, Color shadingColor, float currentTime, float workTime)
        {
            _isUpdateShading = true;

            _startColor = startColor;
            _shadingColor = shadingColor;

            // _blendProgress runs from 0 to 1, rising by 1/workTime per second. Example:
            // currentTime 30 and workTime 60 start at 0.5 and reach 1 after 30 seconds.
            _speedShading = 1 / workTime;
            _blendProgress = currentTime / workTime;
        }

        /// <summary>
        /// Paused outside gameplay. Once progress reaches 1, updates stop until the next
        /// SetShadingColor.
        /// </summary>
        public void Update()
        {
            if (Main.Instance != null && Main.Instance.IsGame == false) return;

            if (_isUpdateShading && _isInitialized)
            {
                UpdateColor();
            }
        }

        private void UpdateColor()
        {
            // Progress may pass 1 here; Color.Lerp clamps it, so the colour holds at the end
            // colour.
            _blendProgress += Time.deltaTime * _speedShading;
            _time += Time.deltaTime;

            if (_time >= TimeStep)
            {
                _time = 0;
                LerpSetColor(_startColor, _shadingColor, _blendProgress, TimeStep);
            }

            if (_blendProgress >= 1.0f)
            {
                _isUpdateShading = false;
            }
        }

        private SpriteRenderer[] GetSprites()
        {
            return Object.FindObjectOfType<Main>().GetComponentsInChildren<SpriteRenderer>(true);
        }

        private ColorObject[] GetColorObjects()
        {
            return Object.FindObjectOfType<Main>().GetComponentsInChildren<ColorObject>(true);
        }

        private void LerpSetColor(Color startColor, Color endColor, float lerpValue, float dt)
        {
            _currentColor = Color.Lerp(startColor, endColor, lerpValue);

            SetColorToSprites(_currentColor, dt);
            SetColorToColorObjects(_currentColor, dt);
        }

        /// <summary>
        /// countSteps is the number of frames that fit in dt, at least 1. Each batch holds
        /// Length/countSteps + 2 sprites before waiting a frame. For example, 100 sprites over 4
        /// steps gives batches of 27. SetColor passes dt 0, which gives one step, so every sprite
        /// is set in one frame. RGB is replaced outright; alpha is kept.
        /// </summary>
        private IEnumerator SetColorToSpritesCoroutine(Color color, float dt)
        {
            int countSteps = Mathf.Clamp((int)(dt / Time.deltaTime), 1, int.MaxValue);
            int countPerStep = _spriteRendererLayers.Length / countSteps + 2;
            int count = 0;

            foreach (var layer in _spriteRendererLayers)
            {
                if (layer != null)
                {
                    count++;

                    layer.color = new Color(
                        color.r,
                        color.g,
                        color.b,
                        layer.color.a);
                }

                if (count >= countPerStep)
                {
                    yield return new WaitForEndOfFrame();
                    count = 0;
                }
            }

            yield return new WaitForEndOfFrame();
        }

        /// <summary>
        /// Applies a colour immediately and stops any blend in progress.
        /// </summary>
        public void SetColor(Color color)
        {
            _isUpdateShading = false;
            SetColorToSprites(color, 0);
            SetColorToColorObjects(color, 0);
        }

        /// <summary>
        /// Only one sprite coroutine runs at a time: a new one stops the previous one, even if it
        /// is part-way through. Main.Instance hosts the coroutine because this class is not a
        /// MonoBehaviour.
        /// </summary>
        private void SetColorToSprites(Color color, float dt)
        {
            if (_setColorCoroutine != null)
            {
                Main.Instance.StopCoroutine(_setColorCoroutine);
            }

            _setColorCoroutine = Main.Instance.StartCoroutine(SetColorToSpritesCoroutine(color, dt));
        }

        private void SetColorToColorObjects(Color color, float dt)
        {
            foreach (var colorObject in _colorObjects)
            {
                if (colorObject != null)
                {
                    colorObject.SetColor(color);
                }
            }
        }

        /// <summary>
        /// The layer name comes from the IgnoreShading enum value's description and is resolved
        /// with NameToLayer for each sprite.
        /// </summary>
        private void RemoveIgnoreSprites()
        {
            string ignoreLayerName = GameLayers.IgnoreShading.GetDescription();
            for (int i = 0; i < _spriteRendererLayers.Length; i++)
            {
                if (_spriteRendererLayers[i].gameObject.layer == LayerMask.NameToLayer(ignoreLayerName))
                {
                    _spriteRendererLayers[i] = null;
                }
            }
        }
    }
}
