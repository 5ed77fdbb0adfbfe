using UnityEngine;
using UnityEngine.UI;

namespace UltimateFishmaster.UI
{
    /// <summary>
    /// A results card: the sell button sells the card's fish for the cost on CostLabel, the
    /// incubate button puts the fish's species in an incubator.
    /// </summary>
    public class FishIncubateButton : MonoBehaviour
    {
        [SerializeField]
        private Button _sellButton = default;

        [SerializeField]
        private Button _incubateButton = default;

        [SerializeField]
        private Text _costLabel = default;

        [SerializeField]
        private Animation _popCostAnimation = default;

        private FishData _fishData;

        private EventHandler<FishData, FishIncubateButton> _onPressSellEventHandler = new EventHandler<FishData, FishIncubateButton>();

        private EventHandler<string> _onPressEventHandler = new EventHandler<string>();

        public int Id { get; set; }

        public float BonusRate { get; set; }

        public Text CostLabel
        {
            get
            {
                return _costLabel;
            }
        }

        public string FishId
        {
            get
            {
                return _fishData.Settings.id;
            }
        }

        public float BaseCost
        {
            get
            {
                return _fishData.Settings.cost;
            }
        }

        /// <summary>
        /// Raised with the card's fish and the card when the sell button is pressed.
        /// </summary>
        public EventHandler<FishData, FishIncubateButton> OnPressSellEventHandler
        {
            get
            {
                return _onPressSellEventHandler;
            }
        }

        /// <summary>
        /// Raised with the fish id when the incubate button is pressed.
        /// </summary>
        public EventHandler<string> OnPressEventHandler
        {
            get
            {
                return _onPressEventHandler;
            }
        }

        public void Init()
        {
            _sellButton.onClick.AddListener(PressSell);
            _incubateButton.onClick.AddListener(PressIncubate);
        }

        public void SetFishData(FishData fishData)
        {
            _fishData = fishData;
        }

        public void SetActiveButton(bool isActive)
        {
            _incubateButton.gameObject.SetActive(isActive);
        }

        public void SetActiveSellButton(bool isActive)
        {
            _sellButton.gameObject.SetActive(isActive);
        }

        public void PlayPopCost()
        {
            _popCostAnimation.Play();
        }

        private void PressSell()
        {
            _onPressSellEventHandler.Invoke(_fishData, this);
        }

        private void PressIncubate()
        {
            _onPressEventHandler.Invoke(FishId);
        }
    }
}
