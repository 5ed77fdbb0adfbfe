// Host (Unity's part): the game scene's interface.
using System.Collections.Generic;
using System.Linq;
using UltimateFishmaster;
using UltimateFishmaster.Data;
using UltimateFishmaster.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// The game scene's interface as the scene holds it: the Gui with the main menu and its panels, the in-game HUD and
    /// the tutorial. A panel's object is its container (shown = active). Objects are named for the player's clicks:
    /// "StartButton", "MenuButton", "Shop/BackButton", "Yes", "No", "Lure2", "Lake2", ...
    /// </summary>
    public static class GameSceneUi
    {
        /// <summary>
        /// The panels and windows that `show` names while they are active.
        /// </summary>
        public static List<GameObject> Panels { get; private set; } = new List<GameObject>();

        /// <summary>
        /// The main menu made in Build. Panel&lt;T&gt; parents every panel under it and writes it
        /// into each panel's "_mainMenu" field, so it has to be assigned before the first Panel
        /// call.
        /// </summary>
        private static MainMenu _menu;
        /// <summary>
        /// Transform of the menu's coin label, handed to the pause, results and fishes panels as
        /// "_money". It is assigned before the panel list is built, so those panels get this
        /// build's label.
        /// </summary>
        private static Transform _money;
        /// <summary>
        /// Skin asset given to Build; every portrait made by Skin receives it as "_skinData".
        /// </summary>
        private static FishSkinData _skinData;

        /// <summary>
        /// Builds the "Gui" root with the HUD first, then the menu with its coin label and panels,
        /// then the tutorial, and wires them into the Gui's fields. The order matters: _menu and
        /// _money must be set before any panel is built, and the HUD must exist before the pause
        /// panel and "_buttonRect" use it.
        /// </summary>
        public static Gui Build(FishSkinData skinData)
        {
            // A fresh list per build, so `show` lists only the panels and windows of this scene
            // and none left from an earlier run.
            Panels = new List<GameObject>();
            _skinData = skinData;

            GameObject root = new GameObject("Gui");
            root.AddComponent<RectTransform>();
            Gui gui = root.AddComponent<Gui>();
            // The HUD container stays active; its transform is later the pause panel's
            // "_gamePanel".
            Transform hud = Node("GameUI", root.transform);
            GameUI gameUi = BuildHud(hud);

            _menu = SceneUtil.Add<MainMenu>("MainMenu", root.transform);
            // One CoinLabel object serves both the menu's and the Gui's "_coinLabel"; the HUD has
            // its own separate "HudCoins" label.
            CoinLabel coins = Coins("Coins", _menu.transform);
            _money = coins.transform;
            Fill(_menu, "_background", Node("Background", _menu.transform, false), "_coinLabel", coins);
            // The initializer runs the builders in the order written, and each Panel call appends
            // to Panels, so `show` lists panels in this order, with each panel's windows right
            // after it. The last three pass field/name pairs, e.g. "_watchButton", "WatchButton"
            // puts a button named "WatchButton" into "_watchButton".
            SceneUtil.Set(_menu, "_panels", new List<MenuPanel>
            {
                BuildPause(hud), BuildResults(), BuildFishes(), BuildHatchers(), BuildIncubate(), BuildEndIncubate(),
                BuildShop(), BuildMap(), BuildSettings(), BuildDailyReward(),
                Panel<ShowVideoPanel>("WatchVideo", PanelType.WatchVideo, "_watchButton", "WatchButton"),
                Panel<BonusTimePanel>("BonusTime", PanelType.BonusTimePanel, "_watchButton", "WatchButton"),
                Panel<QuitPanel>("Quit", PanelType.Quit, "_yes", "Yes", "_no", "No")
            });

            // The version asset is created in memory with "_version" set to 1 and passed to the
            // Gui as "_gameVersion".
            GameVersion version = ScriptableObject.CreateInstance<GameVersion>();
            SceneUtil.Set(version, "_version", 1);
            // BuildTutorial runs while the arguments are evaluated, after all menu panels, so the
            // tutorial's windows come last in Panels.
            Fill(gui, "_mainMenu", _menu, "_gameUi", gameUi, "_tutorialUi", BuildTutorial(root.transform),
                "_bonusTimeColor", new Color(1f, 0.8f, 0.2f), "_locationNameLabel", Label("LocationName", root.transform),
                "_gameVersion", version, "_coinLabel", coins, "_buttonRect", gameUi.MenuButton.transform);
            return gui;
        }

        #region Screens

        /// <summary>
        /// Everything the player sees while fishing, under the "GameUI" node; the GameUI object
        /// itself is made with new and filled by field name, not added to a game object.
        /// </summary>
        private static GameUI BuildHud(Transform hud)
        {
            CatchBar bar = SceneUtil.Add<CatchBar>("CatchBar", hud);
            // The catch bar's item is a standalone root with an Image, turned into a prefab for
            // the bar to copy.
            GameObject item = UiPrefabRoot("CatchItem");
            item.AddComponent<Image>();
            SceneUtil.Set(bar, "_itemPrefab", Prefab(item));

            Text weight = Label("Weight", hud);
            weight.gameObject.AddComponent<Animation>();
            CharacterMessage message = SceneUtil.Add<CharacterMessage>("CharacterMessage", hud);
            // The speech bubble starts hidden, so its "Text" label stays out of `show` until the
            // bubble is activated.
            Transform bubble = Node("Bubble", message.transform, false);
            Fill(message, "_container", bubble, "_label", Label("Text", bubble));
            // Like GameUI, this is made with new and only its label lives in the scene.
            WarningTimeLabel warningTime = new WarningTimeLabel();
            SceneUtil.Set(warningTime, "_label", Label("WarningTime", hud));

            GameUI gameUi = new GameUI();
            Fill(gameUi, "_bar", bar, "_menuButton", Btn("MenuButton", hud), "_timerLabel", Label("Timer", hud),
                "_weightLabel", weight, "_coinLabel", Coins("HudCoins", hud), "_gameVersionLabel", Label("Version", hud),
                "_message", message, "_warningTimeLabel", warningTime);
            return gameUi;
        }

        private static PausePanel BuildPause(Transform hud)
        {
            // The pause panel is active in the scene: the Gui reads the start button's label before showing any panel.
            PausePanel pause = Panel<PausePanel>("Pause", PanelType.Pause);
            // Panel always deactivates what it builds, so this line turns the pause panel back on
            // afterwards.
            pause.gameObject.SetActive(true);
            pause.gameObject.AddComponent<Animation>();
            Transform p = pause.transform;

            // The start button gets a "Text" child; that is the label the Gui reads.
            Button start = Btn("StartButton", p, true);
            // Index order is the contract with the Fill below: 0 settings, 1 hatchers, 2 fishes, 3
            // map, 4 shop, 5 no-ads; reordering here reassigns the fields.
            Button[] menuButtons =
            {
                Btn("SettingsButton", p), Btn("HatchersButton", p), Btn("FishesButton", p), Btn("MapButton", p),
                Btn("ShopButton", p), Btn("NoAdsButton", p)
            };
            // One Animation per menu button, in the same order, for "_buttonsList".
            Animation[] animations = menuButtons.Select(b => b.gameObject.AddComponent<Animation>()).ToArray();

            Button doubleButton = Btn("DoubleBonusButton", p);
            TweenBounceButton bounce = doubleButton.gameObject.AddComponent<TweenBounceButton>();
            DoubleBonus doubleBonus = new DoubleBonus();
            // The double-bonus timer label is a child of its button, so it shows and hides with
            // it.
            Fill(doubleBonus, "_button", doubleButton, "_timerLabel", Label("Timer", doubleButton.transform));

            PausePanel.AnimationButtons animationButtons = new PausePanel.AnimationButtons();
            // The animation set points back at the pause panel and holds the start button's own
            // Animation separately from the six menu buttons.
            Fill(animationButtons, "_panel", pause, "_buttonsList", animations, "_startButton", start.gameObject.AddComponent<Animation>());

            // Count boxes sit on the buttons they belong to: "NewFishes" and "FishCoins" on the
            // fishes button, "NewHatched" on the hatchers button; the gears warning is a hidden
            // node on the shop button. All start inactive.
            Fill(pause, "_gamePanel", hud, "_bg", Node("Bg", p), "_startButton", start, "_settingsButton", menuButtons[0],
                "_hatchersButton", menuButtons[1], "_fishesButton", menuButtons[2], "_locationsButton", menuButtons[3],
                "_shopButton", menuButtons[4], "_noAdsButton", menuButtons[5], "_money", _money, "_doubleBonus", doubleBonus,
                "_newFishes", WarningBox("NewFishes", menuButtons[2].transform),
                "_incubateFishes", WarningBox("NewHatched", menuButtons[1].transform),
                "_coinsCount", WarningBox("FishCoins", menuButtons[2].transform), "_animationButtons", animationButtons,
                "_disableColor", new Color(0.5f, 0.5f, 0.5f), "_warningGears", Node("GearsWarning", menuButtons[4].transform, false),
                "_tweenBounceButton", bounce);
            return pause;
        }

        private static ResultPanel BuildResults()
        {
            // Results: a scroll of fish cards, counters, record labels and sell buttons.
            ResultPanel results = Panel<ResultPanel>("Results", PanelType.Result);
            Transform r = results.transform;

            // The card prefab carries a FishIncubateButton wired to its Sell and Incubate buttons;
            // the cost label lives inside Sell and has its own Animation for "_popCostAnimation".
            GameObject card = UiPrefabRoot("Card");
            card.AddComponent<Animation>();
            FishIncubateButton cardButton = card.AddComponent<FishIncubateButton>();
            Skin("Fish", card.transform);
            Button sell = Btn("Sell", card.transform);
            Text cost = Label("Cost", sell.transform);
            Fill(cardButton, "_sellButton", sell, "_incubateButton", Btn("Incubate", card.transform), "_costLabel", cost,
                "_popCostAnimation", cost.gameObject.AddComponent<Animation>());

            RecordWindow recordWindow = new RecordWindow();
            // The record window's root is a hidden Window, so `show` names it only while the game
            // opens it.
            Transform recordRoot = Window("RecordWindow", r);
            Fill(recordWindow, "_root", recordRoot, "_okButton", Btn("Ok", recordRoot), "_countLabel", Label("Count", recordRoot),
                "_weightLabel", Label("Weight", recordRoot));

            Text recordTitle = Label("RecordTitle", r);
            Button sellAll = Btn("SellAll", r);
            Button sellDouble = Btn("SellDouble", r);
            // The weight counter formats with "f2" (e.g. 3.456 shows as "3.46"), the count with
            // the default "f0"; result cards are 200 units high.
            Fill(results, "_animatedCounterAmount", Counter("Count", r), "_animatedCounterWeight", Counter("Weight", r, "f2"),
                "_recordCountLabel", Label("RecordCount", r), "_recordWeightLabel", Label("RecordWeight", r),
                "_scroll", Scroll(new ResultsScroll(), r, Prefab(card), 200f), "_lockedTrigger", Node("Locked", r, false),
                "_bonusMoney", Label("BonusMoney", r), "_recordTitle", recordTitle,
                "_recordAnimator", recordTitle.gameObject.AddComponent<Animation>(), "_sellAllButton", sellAll,
                "_sellDoubleBonusButton", sellDouble, "_coinPrefab", CoinPrefab(), "_money", _money, "_recordWindow", recordWindow,
                "_sellAllNumLabel", Label("Num", sellAll.transform), "_sellAllDoubleNumLabel", Label("Num", sellDouble.transform));
            // Reads back the Text each counter stored in its "_label", so it must follow the Fill
            // above; the current-count and current-weight labels are the same Text objects the
            // counters animate.
            Fill(results, "_currentCountLabel", SceneUtil.Get<Text>(SceneUtil.Get<AnimatedCounter>(results, "_animatedCounterAmount"), "_label"),
                "_currentWeightLabel", SceneUtil.Get<Text>(SceneUtil.Get<AnimatedCounter>(results, "_animatedCounterWeight"), "_label"));
            return results;
        }

        private static FishesPanel BuildFishes()
        {
            // Fish list: rows of three portraits, a count label and a collect-coins button.
            FishesPanel fishes = Panel<FishesPanel>("Fishes", PanelType.FishDex);
            Transform f = fishes.transform;

            // A row of three fish cells under a lake header ("name"); each cell has its "New" mark.
            GameObject row = UiPrefabRoot("FishRow");
            // The lake header label exists in every row but starts hidden.
            Label("name", row.transform).gameObject.SetActive(false);
            // Cells are named Cell1..Cell3; each "New" mark has the text "new" but starts
            // inactive.
            for (int i = 1; i <= 3; i++)
            {
                Transform cell = Node("Cell" + i, row.transform);
                Skin("Fish", cell);
                Label("New", cell, "new").gameObject.SetActive(false);
            }

            // Rows are 300 units high; this panel gets its own coin prefab, separate from the
            // results panel's.
            Fill(fishes, "_countLabel", Label("Count", f), "_scroll", Scroll(new FishDexScroll(), f, Prefab(row), 300f),
                "_coinPrefab", CoinPrefab(), "_money", _money, "_collectCoinsButton", Btn("CollectCoins", f));
            return fishes;
        }

        private static HatchersPanel BuildHatchers()
        {
            HatchersPanel hatchers = Panel<HatchersPanel>("Hatchers", PanelType.Hatchers);

            // Incubator cell prefab: caviar and shadow images, a time label and a labelled
            // speed-up button; "_content" takes the GameObject, not the Transform.
            GameObject box = UiPrefabRoot("Incubator");
            IncubatorBox incubator = box.AddComponent<IncubatorBox>();
            Transform content = Node("Content", box.transform);
            Fill(incubator, "_caviar", Img("Caviar", content), "_shadow", Img("Shadow", content), "_timeLabel", Label("Time", content),
                "_speedUp", Btn("SpeedUp", content, true), "_content", content.gameObject);

            Fill(hatchers, "_trigger", Btn("Trigger", hatchers.transform),
                "_scroll", Scroll(new HatchersScroll(), hatchers.transform, Prefab(box), 250f));
            return hatchers;
        }

        private static IncubatePanel BuildIncubate()
        {
            IncubatePanel incubate = Panel<IncubatePanel>("Incubate", PanelType.Incubate);
            Transform i = incubate.transform;
            // The "no free incubator" message is preset text; the tutorial hint is a hidden node
            // passed as its GameObject.
            Fill(incubate, "_fishNameLabel", Label("FishName", i), "_timeLabel", Label("Time", i),
                "_incubateButton", Btn("IncubateButton", i), "_countIncubators", Label("Count", i),
                "_addIncubatorButton", Btn("AddIncubator", i), "_caviar", Img("Caviar", i),
                "_msg", Label("NoIncubators", i, "no free incubator"), "_tutorial", Node("Tutorial", i, false).gameObject);
            return incubate;
        }

        private static EndIncubateScreen BuildEndIncubate()
        {
            EndIncubateScreen screen = Panel<EndIncubateScreen>("EndIncubate", PanelType.EndIncubate);
            // Both labels and both portraits hang under one animated "Content" node so they move
            // together.
            Transform content = Node("Content", screen.transform);
            content.gameObject.AddComponent<Animation>();
            Fill(screen, "_hatchedLabel", Label("Hatched", content), "_hatchedFishNameLabel", Label("HatchedName", content),
                "_unlockedLabel", Label("Unlocked", content), "_unlockedFishNameLabel", Label("UnlockedName", content),
                "_fishHatched", Skin("HatchedFish", content), "_fishUnlocked", Skin("UnlockedFish", content),
                "_contentTransform", content);
            return screen;
        }

        private static ShopPanel BuildShop()
        {
            ShopPanel shop = Panel<ShopPanel>("Shop", PanelType.Shop);
            Transform s = shop.transform;
            // Tile counts come from the balance shop list by type; e.g. three "lure" entries give
            // tiles Lure1, Lure2, Lure3, and a type with no entries gives an empty array.
            List<ShopSettings> items = GameBalance.Instance.Shop.List.ToList();
            // Lure tiles get an extra "_sinkSpeedLabel" and rod tiles a "_lengthRopeLabel"; head
            // tiles get none. The image lists start empty.
            Fill(shop, "_buyMoneyButton", Btn("BuyMoney", s), "_lures", new List<ItemImage>(), "_rods", new List<ItemImage>(),
                "_heads", new List<ItemImage>(),
                "_lureButtons", Items<LureShopButton>("Lure", items.Count(x => x.type == "lure"), s, "_sinkSpeedLabel"),
                "_rodButtons", Items<RodShopButton>("Rod", items.Count(x => x.type == "rod"), s, "_lengthRopeLabel"),
                "_headButtons", Items<ShopButtonBase>("Head", items.Count(x => x.type == "head"), s, null),
                "_buyWindow", BuyWindow(s), "_notEnouthMoneyPanel", NoMoneyWindow(s));
            return shop;
        }

        private static MapPanel BuildMap()
        {
            MapPanel map = Panel<MapPanel>("Map", PanelType.Map);
            Transform m = map.transform;
            // One LocationButton per row of the locations table, named Lake1, Lake2 and so on; the
            // map has its own buy and no-money windows, distinct from the shop's.
            Fill(map, "_locations", Items<LocationButton>("Lake", GameBalance.Instance.GetLocationsTable().List.Count(), m, null),
                "_buyWindow", BuyWindow(m), "_locationSprites", new List<ItemImage>(), "_notEnouthMoneyPanel", NoMoneyWindow(m));
            return map;
        }

        private static SettingsPanel BuildSettings()
        {
            SettingsPanel settings = Panel<SettingsPanel>("Settings", PanelType.Settings);
            Transform s = settings.transform;

            // The dev window is a component object "Dev" whose hidden "DevWindow" child holds its
            // five buttons, including its own back button "DevBack".
            DevWindow dev = SceneUtil.Add<DevWindow>("Dev", s);
            Transform devRoot = Window("DevWindow", dev.transform);
            Fill(dev, "_root", devRoot, "_backButton", Btn("DevBack", devRoot), "_clearSavesButton", Btn("ClearSaves", devRoot),
                "_addMoneyButton", Btn("AddMoney", devRoot), "_unlockFishesButton", Btn("UnlockFishes", devRoot),
                "_testAdButton", Btn("TestAd", devRoot));

            // Only the sound and vibro buttons carry "Text" labels; the authors list has one
            // entry.
            Fill(settings, "_soundButton", Btn("SoundButton", s, true), "_vibroButton", Btn("VibroButton", s, true),
                "_leaderboardsButton", Btn("Leaderboards", s), "_acheivementsButton", Btn("Achievements", s),
                "_rateButton", Btn("Rate", s), "_restorePurchases", Btn("RestorePurchases", s), "_privacyButton", Btn("Privacy", s),
                "_soundOffIndicator", Img("SoundOff", s), "_wavesSprite", Img("VibroWaves", s), "_devButton", Btn("DevButton", s),
                "_devWindow", dev, "_authors", new List<string> { "The team" }, "_authorsLabel", Label("Authors", s));
            return settings;
        }

        private static DailyRewardedPanel BuildDailyReward()
        {
            DailyRewardedPanel daily = Panel<DailyRewardedPanel>("DailyReward", PanelType.DailyReward);
            // Five day lines, Day1..Day5; each mark's Transform is that of a label preset to
            // "today" or "taken".
            DailyRewardWindowDayLine[] lines = new DailyRewardWindowDayLine[5];
            for (int i = 0; i < lines.Length; i++)
            {
                lines[i] = SceneUtil.Add<DailyRewardWindowDayLine>("Day" + (i + 1), daily.transform);
                Fill(lines[i], "_activeMark", Label("Today", lines[i].transform, "today").transform,
                    "_pastMark", Label("Taken", lines[i].transform, "taken").transform);
            }
            Fill(daily, "_time", Label("Time", daily.transform), "_lines", lines, "_defaultColor", Color.white);
            return daily;
        }

        private static TutorialUi BuildTutorial(Transform parent)
        {
            // The tutorial root is active, but every step panel under it is a hidden Window listed
            // in Panels.
            Transform t = Node("Tutorial", parent);
            List<TutorialUi.TutorialPanel> panels = new List<TutorialUi.TutorialPanel>();
            // Each step's window is named "Tutorial" plus the enum name, e.g. Welcome gives
            // "TutorialWelcome".
            foreach (Tutorial.Type type in new[] { Tutorial.Type.Welcome, Tutorial.Type.Pressed, Tutorial.Type.Unpressed, Tutorial.Type.StartLuring, Tutorial.Type.LuringFish, Tutorial.Type.FightFish })
            {
                Transform panel = Window("Tutorial" + type, t);
                // Only the Pressed and Unpressed steps get an animated hand, its TutorialHand type
                // matching the step.
                if (type == Tutorial.Type.Pressed || type == Tutorial.Type.Unpressed)
                {
                    GameObject hand = SceneUtil.Go("Hand", panel);
                    hand.AddComponent<Animator>();
                    SceneUtil.Set(hand.AddComponent<TutorialHand>(), "_currentType", type == Tutorial.Type.Pressed ? TutorialHand.Type.Pressed : TutorialHand.Type.Unpressed);
                }
                TutorialUi.TutorialPanel entry = new TutorialUi.TutorialPanel();
                Fill(entry, "_panel", panel, "_type", type);
                panels.Add(entry);
            }

            // The help window is hidden with its close button inside it, while the HelpCenter and
            // HelpLeft buttons sit directly under the active tutorial root.
            Transform help = Window("HelpWindow", t);
            TutorialUi tutorial = new TutorialUi();
            Fill(tutorial, "_panels", panels, "_center", Btn("HelpCenter", t), "_left", Btn("HelpLeft", t), "_window", help,
                "_closeTutorialWindow", Btn("CloseHelp", help));
            return tutorial;
        }

        #endregion

        #region Parts

        /// <summary>
        /// A hidden menu panel whose object is its container; the named buttons go into the named fields.
        /// </summary>
        private static T Panel<T>(string name, PanelType type, params string[] buttonFields) where T : MenuPanel
        {
            // Parents under _menu, so Build must assign _menu first.
            T panel = SceneUtil.Add<T>(name, _menu.transform);
            Fill(panel, "_type", type, "_container", panel.transform, "_mainMenu", _menu);
            // Panels whose type derives from MenuPanelWithBackButton get a child "BackButton" in
            // "_back"; others get none.
            if (panel is MenuPanelWithBackButton)
            {
                SceneUtil.Set(panel, "_back", Btn("BackButton", panel.transform));
            }
            // Field/object-name pairs; with an odd count buttonFields[i + 1] runs past the end and
            // throws.
            for (int i = 0; i < buttonFields.Length; i += 2)
            {
                SceneUtil.Set(panel, buttonFields[i], Btn(buttonFields[i + 1], panel.transform));
            }
            // Hidden only after wiring, then registered so `show` names it while active.
            panel.gameObject.SetActive(false);
            Panels.Add(panel.gameObject);
            return panel;
        }

        /// <summary>
        /// Shop or map tiles "Prefix1".."PrefixN": the tile with its ExtendedButton, image, title, price, status marks.
        /// </summary>
        private static T[] Items<T>(string prefix, int count, Transform parent, string extraLabelField) where T : ShopButtonBase
        {
            // Tiles are numbered from 1: i = 0 makes "Prefix1"; a count of zero returns an empty
            // array.
            T[] items = new T[count];
            for (int i = 0; i < count; i++)
            {
                items[i] = SceneUtil.Add<T>(prefix + (i + 1), parent);
                Transform t = items[i].transform;
                t.gameObject.AddComponent<ExtendedButton>();
                // The price label serves twice: as the cost text and, through its Transform, as
                // "_costStatus".
                Text price = Label("Price", t);
                Fill(items[i], "_image", Img("Image", t), "_titleLabel", Label("Title", t), "_costLabel", price,
                    "_costStatus", price.transform, "_inUseStatus", Label("InUse", t, "in use").transform,
                    "_mineStatus", Label("Owned", t, "owned").transform, "_glowEffect", Node("Glow", t, false));
                // Null skips the extra "Value" label, as for head tiles and lakes.
                if (extraLabelField != null)
                {
                    SceneUtil.Set(items[i], extraLabelField, Label("Value", t));
                }
            }
            return items;
        }

        private static BuyWindow BuyWindow(Transform parent)
        {
            // The plain BuyWindow object keeps only references; its "BuyWindow" root is a hidden
            // Window under the given panel.
            Transform root = Window("BuyWindow", parent);
            BuyWindow window = new BuyWindow();
            Fill(window, "_root", root, "_yesButton", Btn("Yes", root), "_noButton", Btn("No", root),
                "_descriptionLabel", Label("Description", root));
            return window;
        }

        private static WarningWindow NoMoneyWindow(Transform parent)
        {
            Transform root = Window("NoMoneyWindow", parent);
            WarningWindow window = new WarningWindow();
            // The label is preset to "not enough coins", so `show` prints it as soon as the window
            // is active.
            Fill(window, "_container", root, "_ok", Btn("Ok", root), "_label", Label("Text", root, "not enough coins"));
            return window;
        }

        private static PausePanel.CountWarningBox WarningBox(string name, Transform parent)
        {
            // The container starts hidden; its "Count" label appears only when the game activates
            // it.
            Transform container = Node(name, parent, false);
            PausePanel.CountWarningBox box = new PausePanel.CountWarningBox();
            Fill(box, "_container", container, "_label", Label("Count", container));
            return box;
        }

        /// <summary>
        /// Works for any scroll type because Fill sets its fields by name; the "Content" node is
        /// made active under the parent.
        /// </summary>
        private static TScroll Scroll<TScroll>(TScroll scroll, Transform parent, GameObject cellPrefab, float cellHeight)
        {
            Fill(scroll, "_content", Node("Content", parent), "_cellPrefab", cellPrefab, "_cellHeight", cellHeight);
            return scroll;
        }

        /// <summary>
        /// A fish portrait with blank part renderers and its name label.
        /// </summary>
        private static FishSkinIDx Skin(string name, Transform parent)
        {
            // The portrait gets renderers for body, tail, both side fins and the up fin, plus a
            // name label, all sharing the asset in _skinData.
            FishSkinIDx skin = SceneUtil.Add<FishSkinIDx>(name, parent);
            Transform t = skin.transform;
            Fill(skin, "_skinData", _skinData, "_bodyRenderer", SceneUtil.Add<SpriteRenderer>("Body", t),
                "_tailRenderer", SceneUtil.Add<SpriteRenderer>("Tail", t), "_finSideLeftRenderer", SceneUtil.Add<SpriteRenderer>("FinLeft", t),
                "_finSideRightRenderer", SceneUtil.Add<SpriteRenderer>("FinRight", t), "_finUpRenderer", SceneUtil.Add<SpriteRenderer>("FinUp", t),
                "_rootContainer", t, "_nameLabel", Label("Name", t));
            return skin;
        }

        private static AnimatedCounter Counter(string name, Transform parent, string format = "f0")
        {
            // Text and AnimatedCounter share one object, and the counter's "_label" is that Text.
            Text label = Label(name, parent);
            AnimatedCounter counter = label.gameObject.AddComponent<AnimatedCounter>();
            Fill(counter, "_label", label, "_format", format);
            return counter;
        }

        private static CoinLabel Coins(string name, Transform parent)
        {
            Text label = Label(name, parent);
            CoinLabel coins = label.gameObject.AddComponent<CoinLabel>();
            SceneUtil.Set(coins, "_label", label);
            return coins;
        }

        /// <summary>
        /// Each call makes a new coin prefab with an Image and AnimateCoinBonus.
        /// </summary>
        private static GameObject CoinPrefab()
        {
            GameObject coin = UiPrefabRoot("Coin");
            coin.AddComponent<Image>();
            coin.AddComponent<AnimateCoinBonus>();
            return Prefab(coin);
        }

        private static Transform Node(string name, Transform parent, bool active = true)
        {
            GameObject go = SceneUtil.Go(name, parent);
            // An inactive node hides its whole subtree; `show` and `click` only see objects that
            // are active in the hierarchy.
            go.SetActive(active);
            return go.transform;
        }

        /// <summary>
        /// A hidden window that `show` names while it is active.
        /// </summary>
        private static Transform Window(string name, Transform parent)
        {
            // Hidden at first and added to Panels, so `show` names it while it is active.
            Transform window = Node(name, parent, false);
            Panels.Add(window.gameObject);
            return window;
        }

        private static Text Label(string name, Transform parent, string text = "")
        {
            Text label = SceneUtil.Add<Text>(name, parent);
            // Defaults to "", and `show` skips empty text, so such labels are listed only once the
            // game writes into them.
            label.text = text;
            return label;
        }

        private static Image Img(string name, Transform parent)
        {
            Image image = SceneUtil.Add<Image>(name, parent);
            // A blank sprite, so the image starts with a sprite set.
            image.sprite = new Sprite();
            return image;
        }

        private static Button Btn(string name, Transform parent, bool withLabel = false)
        {
            Button button = SceneUtil.Add<Button>(name, parent);
            if (withLabel)
            {
                // The optional child is always named "Text", so its `show` line reads as
                // "ButtonName/Text".
                Label("Text", button.transform);
            }
            return button;
        }

        private static GameObject UiPrefabRoot(string name)
        {
            // Made without a parent, so it sits outside the panel hierarchy it is used in.
            GameObject go = new GameObject(name);
            go.AddComponent<RectTransform>();
            return go;
        }

        private static GameObject Prefab(GameObject root)
        {
            // Marks the root through EngineHost and returns the same object.
            EngineHost.MakePrefab(root);
            return root;
        }

        /// <summary>
        /// Sets field/value pairs on target, as the scene's serialized values.
        /// </summary>
        private static void Fill(object target, params object[] fieldsAndValues)
        {
            // Arguments alternate name, value; e.g. Fill(x, "_a", 1, "_b", 2) sets two fields. A
            // name that is not a string throws on the cast, and an odd count throws at i + 1.
            for (int i = 0; i < fieldsAndValues.Length; i += 2)
            {
                SceneUtil.Set(target, (string)fieldsAndValues[i], fieldsAndValues[i + 1]);
            }
        }

        #endregion
    }
}
