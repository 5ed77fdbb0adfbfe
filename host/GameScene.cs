// Host (Unity's part): the "game" scene, built when it loads: Main with its GameData, the interface and the world.
using UltimateFishmaster;
using UnityEngine;

namespace Host
{
    public static class GameScene
    {
        /// <summary>
        /// Blank art per skin part; the sheets number the parts from 1 up to this.
        /// </summary>
        public const int SkinVariants = 8;

        private static readonly string[] SkinParts = { "_body", "_bodyDetails", "_tail", "_sideFinLeft", "_sideFinRight", "_upFin", "_mouth", "_eyes" };

        public static void Build()
        {
            EngineHost.BeginScene();
            Main main = SceneUtil.Add<Main>("Main");
            GameData gameData = new GameData();
            SceneUtil.Set(main, "_gameData", gameData);
            SceneUtil.Set(gameData, "_gui", GameSceneUi.Build(BlankSkinData()));
            WorldScene.Build(gameData);
            EngineHost.EndScene();
        }

        /// <summary>
        /// A fish skin asset whose every part holds blank textures and sprites.
        /// </summary>
        public static FishSkinData BlankSkinData()
        {
            FishSkinData data = ScriptableObject.CreateInstance<FishSkinData>();
            foreach (string part in SkinParts)
            {
                Texture2D[] textures = new Texture2D[SkinVariants];
                Sprite[] sprites = new Sprite[SkinVariants];
                for (int i = 0; i < SkinVariants; i++)
                {
                    textures[i] = new Texture2D(4, 4);
                    sprites[i] = new Sprite();
                }
                FishSkinData.Part value = new FishSkinData.Part();
                SceneUtil.Set(value, "_textures", textures);
                SceneUtil.Set(value, "_sprites", sprites);
                SceneUtil.Set(data, part, value);
            }
            return data;
        }
    }
}
