// Host (Unity's part): the start-up scene: the service singletons, the logo with its secret buttons, the preloader.
using System;
using System.Collections.Generic;
using System.IO;
using UltimateFishmaster;
using UltimateFishmaster.Data;
using UltimateFishmaster.Utils;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Builds the start-up scene in one call. Private serialized fields are filled by name through
    /// SceneUtil.Set, so each string must match a field on that class or one of its bases, or Set
    /// throws MissingFieldException.
    /// </summary>
    public static class StartScene
    {
        public const int SecretButtonsCount = 4;
        public const float MaxLoadingTimeOut = 5f;

        /// <summary>
        /// Everything is created between EngineHost.BeginScene and EndScene. The service singletons
        /// and the audio manager are built first, then the logo and its buttons. The preloader
        /// comes last and only receives references to objects already built above it. remoteLoading
        /// reaches the game only through the data initializer's field.
        /// </summary>
        public static void Build(bool remoteLoading)
        {
            EngineHost.BeginScene();

            // The services keep themselves across scene loads (DontDestroyOnLoad in their Awake).
            SceneUtil.Add<AdsMediationManager>("AdsMediationManager");
            SceneUtil.Add<Purchaser>("Purchaser");
            SceneUtil.Add<GameServicesEM>("GameServicesEM");
            SceneUtil.Add<AnalyticsManager>("AnalyticsManager");
            SceneUtil.Add<TenjinManager>("TenjinManager");
            WorldScene.BuildAudio();

            LogoScene logo = SceneUtil.Add<LogoScene>("LogoScene");
            SceneUtil.Set(logo, "_screenFadeComponent", new ScreenFadeComponent());
            // The canvas is a RectTransform, so SceneUtil.Go makes each secret button under it a
            // UI object as well.
            Transform canvas = SceneUtil.Add<RectTransform>("LogoCanvas", logo.transform);
            ExtendedButton[] secretButtons = new ExtendedButton[SecretButtonsCount];
            for (int i = 0; i < secretButtons.Length; i++)
            {
                // The buttons are named Secret1 to Secret4, one-based, while the array handed to
                // the preloader is zero-based.
                secretButtons[i] = SceneUtil.Add<ExtendedButton>("Secret" + (i + 1), canvas);
            }

            // This is a plain object, not a component: it is configured here and lives on only as
            // the preloader's field.
            DataInitializer dataInitializer = new DataInitializer();
            SceneUtil.Set(dataInitializer, "_sheetsDataList", LoadSheets());
            SceneUtil.Set(dataInitializer, "_remoteLoading", remoteLoading);
            SceneUtil.Set(dataInitializer, "_maxLoadingTimeOut", MaxLoadingTimeOut);

            GameObject preloaderObject = SceneUtil.Go("GamePreloader");
            // The sequencer and the preloader share one object, while the promotion controller
            // sits on a child of it.
            SimpleSequencer sequencer = preloaderObject.AddComponent<SimpleSequencer>();
            TelbetorPromotionController telbetor = SceneUtil.Add<TelbetorPromotionController>("TelbetorPromotion", preloaderObject.transform);
            GamePreloader preloader = preloaderObject.AddComponent<GamePreloader>();
            SceneUtil.Set(preloader, "_dataInitializer", dataInitializer);
            SceneUtil.Set(preloader, "_logoScene", logo);
            SceneUtil.Set(preloader, "_telbetorController", telbetor);
            SceneUtil.Set(preloader, "_sequencer", sequencer);
            SceneUtil.Set(preloader, "_secretButtons", secretButtons);

            EngineHost.EndScene();
        }

        /// <summary>
        /// The local sheets asset: one table per sheet, in the order FishmasterSheetsDocument reads them,
        /// parsed from Sheets/&lt;table&gt;.json built with the game (GAME_SHEETS_DIR is the sheet connector's folder).
        /// </summary>
        public static SheetsDataList LoadSheets()
        {
            // The folder is resolved against the application's base directory, so the current
            // working directory does not matter.
            string folder = Path.Combine(AppContext.BaseDirectory, "Sheets");

            SheetsDataList sheets = ScriptableObject.CreateInstance<SheetsDataList>();
            sheets.list = new List<ScriptableObject>
            {
                Table<FishingRodTable>(folder, FishmasterSheetsDocument.TableFishingRodsName),
                Table<LocationTable>(folder, FishmasterSheetsDocument.TableLocationsName),
                Table<LocalizeTable>(folder, FishmasterSheetsDocument.TableLocalizeName),
                Table<LureTable>(folder, FishmasterSheetsDocument.TableLuresName),
                Table<FishTable>(folder, FishmasterSheetsDocument.TableFishesName),
                Table<GameSettingsTable>(folder, FishmasterSheetsDocument.TableGlobalName),
                Table<ExperienceTable>(folder, FishmasterSheetsDocument.TableExperienceName),
                Table<DevTable>(folder, FishmasterSheetsDocument.TableDevName),
                Table<ShopTable>(folder, FishmasterSheetsDocument.TableShopName)
            };
            return sheets;
        }

        private static T Table<T>(string folder, string name) where T : ScriptableObject, IBalanceTable<TableEntity>
        {
            // Each table is a fresh ScriptableObject, and its _name is set before Parse runs. A
            // missing or unreadable file makes File.ReadAllText throw, and nothing here catches
            // it, so the exception leaves LoadSheets and Build.
            T table = ScriptableObject.CreateInstance<T>();
            SceneUtil.Set(table, "_name", name);
            // The file is the table's name plus ".json" in the Sheets folder, e.g. a table named
            // Fish would be read from Sheets/Fish.json.
            table.Parse(File.ReadAllText(Path.Combine(folder, name + ".json")));
            return table;
        }
    }
}
