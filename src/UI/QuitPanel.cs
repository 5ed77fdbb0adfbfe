/*
 * Quit confirmation: the No button and Escape both return to the pause menu, and Yes calls
 * Application.Quit, which does nothing when run inside the Unity editor.
 */
using System;
using UltimateFishmaster.Data;
using UnityEngine;
using UnityEngine.UI;

namespace UltimateFishmaster.UI
{
    [Serializable]
    public class QuitPanel : MenuPanel
    {
        [SerializeField] private MainMenu _mainMenu;
        [SerializeField] private Button _yes;
        [SerializeField] private Button _no;

        private void Awake()
        {
            _no.onClick.AddListener(PressBack);
            _yes.onClick.AddListener(PressYes);
        }

        protected override void PressBack()
        {
            _mainMenu.ShowPause();
        }

        private void PressYes()
        {
            Application.Quit();
        }
    }
}
