/*
 * A serializable plain class, not a component, that drives the tutorial panels and a help window.
 * Initialize wires the close button and both help buttons, then closes the window. Opening help
 * sets Time.timeScale to 0 and closing it sets 1, so the game is frozen while help is open.
 * Tutorial panels show one at a time by type, and the last requested type is kept so Enable can
 * restore it after Disable hides everything.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace UltimateFishmaster.UI
{
    [Serializable]
    public class TutorialUi
    {
        [SerializeField]
        private List<TutorialPanel> _panels = default;

        [SerializeField]
        private Button _center = default;

        [SerializeField]
        private Button _left = default;

        [SerializeField]
        private Transform _window = default;

        [SerializeField]
        private Button _closeTutorialWindow = default;

        /// <summary>
        /// The last type passed to ShowPanel, kept even when no panel matches it.
        /// </summary>
        private Tutorial.Type _activePanelType;

        public Button Center
        {
            get
            {
                return _center;
            }
        }

        public Button Left
        {
            get
            {
                return _left;
            }
        }

        public void Initialize()
        {
            _closeTutorialWindow.onClick.AddListener(CloseHelp);
            _center.onClick.AddListener(ShowHelp);
            _left.onClick.AddListener(ShowHelp);
            // Closing during setup also resets Time.timeScale to 1.
            CloseHelp();
        }

        #region Window

        public void CloseHelp()
        {
            _window.gameObject.SetActive(false);
            // Sets 1 unconditionally, replacing any other time scale in effect.
            Time.timeScale = 1;
        }

        public void ShowHelp()
        {
            _window.gameObject.SetActive(true);
            Time.timeScale = 0;
        }

        #endregion

        #region Panel

        public void HideAll()
        {
            for (int i = 0; i < _panels.Count; i++)
            {
                _panels[i].Panel.gameObject.SetActive(false);
            }
        }

        public void ShowPanel(Tutorial.Type type)
        {
            _activePanelType = type;

            // None hides every panel.
            if (type == Tutorial.Type.None)
            {
                HideAll();
                return;
            }
            
            TutorialPanel panel = _panels.Find(p => p.Type == type);
            // An unmatched type leaves the currently visible panels as they are.
            if (panel != null)
            {
                HideAll();
                panel.Panel.gameObject.SetActive(true);
            }
        }

        public void Disable()
        {
            // The remembered type is kept, so Enable shows it again.
            HideAll();
        }

        public void Enable()
        {
            ShowPanel(_activePanelType);
        }

        [Serializable]
        public class TutorialPanel
        {
            [SerializeField]
            private Transform _panel = default;

            [SerializeField]
            private Tutorial.Type _type = default;

            public Transform Panel
            {
                get
                {
                    return _panel;
                }
            }

            public Tutorial.Type Type
            {
                get
                {
                    return _type;
                }
            }
        }

        #endregion
    }
}
