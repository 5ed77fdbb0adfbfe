/*
 * Keeps the player's tutorial step and stores every step change in the game save. Initialize has
 * to run first: it reads the saved step and resets the field when the save is cleared. CheckState
 * advances from EndUnpressed to StartLuring once the game runs and the lure is in water left of x
 * = 4, then asks the GUI for the next tutorial.
 */
using UnityEngine;

namespace UltimateFishmaster
{
    public class Tutorial
    {
        public enum Status
        {
            None,
            EndWelcome,
            EndPressed,
            EndUnpressed,
            StartLuring,
            EndLuringFish,
            EndFightFish,
            /// <summary>
            /// Start and StartWelcome are aliases of None, and all three have the value 0.
            /// </summary>
            Start = None,
            StartWelcome = None
        }

        public enum Type
        {
            None,
            Welcome,
            Pressed,
            Unpressed,
            StartLuring,
            LuringFish,
            FightFish
        }
        private LureBehaviourBase _activeLure;
        private GameSave _gameSave;
        private Status _status;
        #region Properties
        public Status CurrentStatus {
            get {
                return _status;
            }
            // Every assignment writes to the save, even when the value is unchanged.
            set {
                _status = value;
                Save.SaveTutorialStatus (_status);
            }
        }

        GameSave Save {
            get {
                if (_gameSave == null) {
                    _gameSave = Main.Instance.Save;

                }
                return _gameSave;
            }
        }

        private LureBehaviourBase ActiveLure {
            get {
                if (_activeLure == null) {
                    _activeLure = Main.Instance.ActiveLure;
                }
                return _activeLure;
            }
        }
        #endregion

        public void Initialize ()
        {
            // Assigns the field directly, so clearing does not write the status back to the save.
            Save.OnClearEventHandler.AddListener (() => _status = Status.None);
            _status = Save.GetTutorialStatus ();
        }

        public void CheckState ()
        {
            // Reads the lure position first, even when the game is not running.
            Vector2 lurePosition = ActiveLure.Position;
            if (Main.Instance.IsGame && CurrentStatus == Status.EndUnpressed &&
                lurePosition.x < 4 && ActiveLure.InWater) {
                CurrentStatus = Status.StartLuring;
                Main.Instance.Data.GameGui.ShowNextTutorial ();
            }
        }
    }
}
