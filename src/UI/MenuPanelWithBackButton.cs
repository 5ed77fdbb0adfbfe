/*
 * Adds an on-screen back button to a menu panel: Awake wires it to PressBack, which by default
 * returns to the pause menu, and Show plays the Animation component on the same object when there
 * is one. Subclasses that override Awake must call base.Awake, or the back button stays unwired.
 */
using UltimateFishmaster.Data;
using UltimateFishmaster.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace UltimateFishmaster.UI
{
    public class MenuPanelWithBackButton : MenuPanel
    {
        [SerializeField] protected MainMenu _mainMenu;
        [SerializeField] private Button _back;

        private Animation _animation;

        protected MainMenu Menu
        {
            get
            {
                return _mainMenu;
            }
        }

        /// <summary>
        /// The getter reads activeInHierarchy, so it is false while any parent is hidden even if
        /// the button itself is active; the setter changes only the button's own active state.
        /// </summary>
        public bool IsVisibleBackButton
        {
            get
            {
                return _back.gameObject.activeInHierarchy;
            }
            protected set
            {
                _back.gameObject.SetActive(value);
            }
        }

        protected virtual void Awake()
        {
            InitializeBackButton();
            _animation = GetComponent<Animation>();
        }

        public override void Show()
        {
            base.Show();
            // The Animation is optional; panels without one just appear.
            if (_animation != null)
            {
                _animation.Play();
            }
        }

        private void InitializeBackButton()
        {
            _back.onClick.AddListener(PressBack);
        }

        protected override void PressBack()
        {
            _mainMenu.ShowPause();
        }
    }
}
