/*
 * Developer panel whose buttons wipe the save, grant money and mark every fish as caught and
 * hatched. Listeners are attached in Awake and removed in OnDestroy. Show and Hide only toggle
 * _root, and each does nothing when _root is null. Money and fish changes are written with
 * SaveAll, while clearing the save reloads the game scene.
 */
using UltimateFishmaster.Data;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UltimateFishmaster.UI
{
    public class DevWindow : MonoBehaviour
    {
        [SerializeField]
        private Transform _root;
        [SerializeField]
        private Button _backButton;
        [SerializeField]
        private Button _clearSavesButton;
        [SerializeField]
        private Button _addMoneyButton;
        [SerializeField]
        private Button _unlockFishesButton;
        [SerializeField]
        private Button _testAdButton;

        private const int CountMoneyToAdd = 28000;

        #region Life Cycle

        private void Awake()
        {
            InitializeButtons();
        }

        private void InitializeButtons()
        {
            _backButton.onClick.AddListener(Hide);
            _clearSavesButton.onClick.AddListener(ClearSave);
            _addMoneyButton.onClick.AddListener(AddMoney);
            _unlockFishesButton.onClick.AddListener(UnlockAllFishes);
            _testAdButton.onClick.AddListener(TestAd);
        }

        private void OnDestroy()
        {
            _backButton.onClick.RemoveListener(Hide);
            _clearSavesButton.onClick.RemoveListener(ClearSave);
            _addMoneyButton.onClick.RemoveListener(AddMoney);
            _unlockFishesButton.onClick.RemoveListener(UnlockAllFishes);
            _testAdButton.onClick.RemoveListener(TestAd);
        }

        #endregion

        #region Methods

        public void Show()
        {
            if (_root != null)
            {
                _root.gameObject.SetActive(true);
            }
        }

        private void Hide()
        {
            if (_root != null)
            {
                _root.gameObject.SetActive(false);
            }
        }

        private void ClearSave()
        {
            // After wiping the save, the static last-result fields and ResultData on GameSave are
            // also reset. The Game scene is then reloaded so it rebuilds from the empty save.
            if (Main.Instance != null && Main.Instance.Save != null)
            {
                Main.Instance.Save.ClearAllSave();
                GameSave.YourLastResult = 0;
                GameSave.YourLastCountResult = 0;
                GameSave.IsNewRecord = false;
                GameSave.ResultData.Clear();
                SceneManager.LoadScene(SceneNames.Game.GetDescription());
            }
        }

        private void AddMoney()
        {
            if (Main.Instance != null && Main.Instance.Save != null)
            {
                // Adds CountMoneyToAdd (28000), saves, then refreshes the HUD money so the new
                // total is shown at once.
                Main.Instance.Save.GameData.Money += CountMoneyToAdd;
                Main.Instance.Save.SaveAll();
                Main.Instance.Data.GameGui.RefreshMoney();
            }
        }

        private void UnlockAllFishes()
        {
            var count = GameBalance.Instance.GetFishTable().Count;
            // Runs i from 0 through count inclusive and builds ids with four-digit zero padding.
            // For example, i = 7 gives "id_0007", and a 40-entry table yields id_0000 up to
            // id_0040.
            for (int i = 0; i <= count; i++)
            {
                var fishId = "id_" + i.ToString("D4");
                Main.Instance.Save.GameData.AddCatchedFish(fishId);
                Main.Instance.Save.AddHatchedFish(fishId);
            }
            // Saves once after the loop rather than once per fish.
            Main.Instance.Save.SaveAll();
        }

        private void TestAd()
        {
        }

        #endregion
    }
}
