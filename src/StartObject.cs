/*
 * Scene-persistent singleton that wires a set of secret buttons and turns debug mode on once each
 * of them has been pressed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UltimateFishmaster
{
    public class StartObject : MonoBehaviour
    {
        private static StartObject _instance = null;
        [SerializeField]
        private ExtendedButton[] _secretButtons = null;
        private List<int> _secretCode = new List<int> ();
        private bool _isShowDailyRewardWindow;

        public static StartObject Instance {
            get {
                return _instance;
            }
        }

        public bool IsShowDailyRewardWindow {
            get {
                return _isShowDailyRewardWindow;
            }
            set {
                _isShowDailyRewardWindow = value;
            }
        }

        public bool DebugEnabled {
            get {
                // With no buttons, 0 equals 0, so debug mode is on from the start.
                return _secretCode.Count == _secretButtons.Length;
            }
        }

        private void Awake ()
        {
            // The latest instance to wake becomes Instance and survives scene loads.
            _instance = this;
            DontDestroyOnLoad (gameObject);

            for (int i = 0; i < _secretButtons.Length; i++) {
                // Each button reports its array index as its id.
                _secretButtons [i].Id = i;
                _secretButtons [i].OnPress.AddListener (PressSecretButton);
            }
        }

        private void PressSecretButton (int id)
        {
            // Repeated presses are ignored, so the count equals the number of distinct buttons
            // pressed, in any order.
            if (!_secretCode.Contains (id)) {
                _secretCode.Add (id);
            }
        }
    }
}
