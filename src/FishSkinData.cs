/*
 * An asset made from the UF menu, holding one Part per fish piece; each Part is a texture array
 * and a sprite array read by index.
 */
using System;
using UnityEngine;

namespace UltimateFishmaster
{
    /// <summary>
    /// The art of every fish part; a fish picks one texture or sprite of each part by index.
    /// </summary>
    [CreateAssetMenu(fileName = "FishSkinData", menuName = "UF/FishSkinData")]
    public sealed class FishSkinData : ScriptableObject
    {
        /// <summary>
        /// Serializable so Unity shows and saves each Part's arrays inside the asset.
        /// </summary>
        [Serializable]
        public sealed class Part
        {
            [SerializeField] private Texture2D[] _textures;
            [SerializeField] private Sprite[] _sprites;

            /// <summary>
            /// Nothing checks the index, so an index outside the array throws; each part needs an
            /// entry for every index a fish uses.
            /// </summary>
            public Texture2D GetTextureByIndex(int index)
            {
                return _textures[index];
            }

            public Sprite GetSpriteByIndex(int index)
            {
                return _sprites[index];
            }
        }

        [SerializeField] private Part _body;
        [SerializeField] private Part _bodyDetails;
        [SerializeField] private Part _tail;
        [SerializeField] private Part _sideFinLeft;
        [SerializeField] private Part _sideFinRight;
        [SerializeField] private Part _upFin;
        [SerializeField] private Part _mouth;
        [SerializeField] private Part _eyes;

        /// <summary>
        /// Read-only getters; the parts are set only in the inspector.
        /// </summary>
        public Part Body => _body;
        public Part BodyDetails => _bodyDetails;
        public Part Tail => _tail;
        public Part SideFinLeft => _sideFinLeft;
        public Part SideFinRight => _sideFinRight;
        public Part UpFin => _upFin;
        public Part Mouth => _mouth;
        public Part Eyes => _eyes;
    }
}
