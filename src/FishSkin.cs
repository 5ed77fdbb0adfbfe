/*
 * Builds a fish's look from a FishSettings. Each part's type number picks a texture or sprite from
 * FishSkinData, colours come from the settings, and new materials are made with the body or
 * details shader. The body gets a two-texture, two-colour material. Tail and fins are tinted with
 * detailsColor, a mesh mouth with bodyColor, and a sprite mouth and the eyes only swap sprites.
 */
using UltimateFishmaster.Data;
using UltimateFishmaster.UI;
using UltimateFishmaster.Utils;
using UnityEngine;

namespace UltimateFishmaster
{
	public class FishSkin : MonoBehaviour
	{
        [SerializeField]
        private FishSkinData _skinData;

        [SerializeField]
		private Shader _bodyShader;

        [SerializeField]
        private Shader _detailsShader;

        [SerializeField]
        private Renderer _bodyRenderer;

		[SerializeField]
		private Renderer _tailRenderer;

		[SerializeField]
		private Renderer _finSideLeftRenderer;

		[SerializeField]
		private Renderer _finSideRightRenderer;

        [SerializeField]
        private Renderer _finUpRenderer;

        [SerializeField]
        private Transform _rootContainer;

        [SerializeField]
        private Renderer _mouthRenderer;

        [SerializeField]
        private SpriteRenderer _eyes;

        public GameObject Root
		{
			get { return _rootContainer.gameObject; }
		}

		public Renderer Body
		{
			get { return _bodyRenderer; }
		}

		public Renderer Tail
		{
			get { return _tailRenderer; }
		}

		public Renderer FinSideLeft
		{
			get { return _finSideLeftRenderer; }
		}

		public Renderer FinSideRight
		{
			get { return _finSideRightRenderer; }
		}

        public Renderer FinUp
        {
	        get { return _finUpRenderer; }
        }

        public Renderer MouthRenderer
        {
	        get { return _mouthRenderer; }
        }
        
        protected Shader bodyShader {
            get {
                return _bodyShader;
            }
        }
        
        public FishSkinData SkinData {
            get {
                return _skinData;
            }
        }
        
        public virtual void Initialize(FishSettings fishSettings)
        {
            // Settings type numbers are 1-based: bodyType 1 selects texture index 0.
            Texture2D bodyMainTex = _skinData.Body.GetTextureByIndex(fishSettings.bodyType-1);
            Color bodyColor = fishSettings.bodyColor.ToColorRGB();

            Texture2D bodySubTex = _skinData.BodyDetails.GetTextureByIndex(fishSettings.textureType-1);
            Color textureColor = fishSettings.textureColor.ToColorRGB();

            _bodyRenderer.material = CreateBodyMaterial(bodyMainTex, bodyColor, bodySubTex, textureColor);

	        Color detailsColor = fishSettings.detailsColor.ToColorRGB();
	        Texture2D tailMainTex = _skinData.Tail.GetTextureByIndex(fishSettings.tailType - 1);
	        // Each renderer receives a newly created material on every Initialize call.
	        _tailRenderer.material = CreateDetailMaterial(tailMainTex, detailsColor);

	        Texture2D finSideLeftMainTex = _skinData.SideFinLeft.GetTextureByIndex(fishSettings.finSideType - 1);
	        _finSideLeftRenderer.material = CreateDetailMaterial(finSideLeftMainTex, detailsColor);

	        // Both side fins use finSideType, but they draw from separate left and right texture
	        // sets.
	        Texture2D finSideRightMainTex = _skinData.SideFinRight.GetTextureByIndex(fishSettings.finSideType - 1);
	        _finSideRightRenderer.material = CreateDetailMaterial(finSideRightMainTex, detailsColor);
	        
	        Texture2D finUpMainTex = _skinData.UpFin.GetTextureByIndex(fishSettings.finUpType - 1);
	        _finUpRenderer.material = CreateDetailMaterial(finUpMainTex, detailsColor);

            if (_mouthRenderer != null)
            {
                // A SpriteRenderer mouth takes a sprite; any other renderer gets a details
                // material tinted with bodyColor.
                if (_mouthRenderer as SpriteRenderer != null)
                {
                    Sprite mouthSprite = _skinData.Mouth.GetSpriteByIndex(fishSettings.mouthType - 1);
                    (_mouthRenderer as SpriteRenderer).sprite = mouthSprite;
                }
                else
                {
                    Texture2D mouthMainTex = _skinData.Mouth.GetTextureByIndex(fishSettings.mouthType - 1);
                    _mouthRenderer.material = CreateDetailMaterial(mouthMainTex, bodyColor);
                }
            }

            // Eyes are optional and only take a sprite.
            if (_eyes != null)
            {
                _eyes.sprite = _skinData.Eyes.GetSpriteByIndex(fishSettings.eyesType-1);
            }
        }

        /// <summary>
        /// Sets _MainTex and _DetailsTex with their _Color and _ColorDetails tints on a new
        /// material that uses the body shader.
        /// </summary>
        public Material CreateBodyMaterial (Texture2D mainTex, Color mainColor, Texture2D subTex, Color textureColor)
	    {
		    Material m = new Material (_bodyShader);
		    m.SetTexture ("_MainTex", mainTex);
		    m.SetTexture ("_DetailsTex", subTex);
		    m.SetColor ("_Color", mainColor);
		    m.SetColor ("_ColorDetails", textureColor);

		    return m;
	    }
        
        /// <summary>
        /// The details shader takes only one texture and one tint colour.
        /// </summary>
        private Material CreateDetailMaterial (Texture2D texture, Color color)
        {
	        Material m = new Material (_detailsShader);
	        m.SetColor ("_Color", color);
	        m.SetTexture ("_MainTex", texture);
        
	        return m;
        }
	}
}
