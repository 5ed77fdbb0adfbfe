/*
 * Keeps the character's catch counters and progression and persists them to GameSave through the
 * lazily fetched Save property. Initialize loads the catch records and experience, derives the
 * level through GameBalance, and fills in start ids for lure and location. Raising NumberOfCatched
 * or WeightOfCatched above the stored record sets GameSave.IsNewRecord and saves the new record at
 * once through a private setter. Rod and lure ids fall back to start ids whenever they are read
 * while empty. Level is computed only in Initialize.
 */
using System.Collections.Generic;
using UltimateFishmaster.Data;

namespace UltimateFishmaster
{
    public sealed class CharacterData
    {
        private int _level;
        private int _experience;
        private int _money;
        private int _numberOfCatched;
        private float _weightOfCatched;
        private int _numberOfCatchedRecord;
        private float _weightOfCatchedRecord;

        private string _activeLureId;
        private string _activeFishingRodId;
        private string _activeLocationId;
        private GameSave _gameSave;
        /// <summary>
        /// Start ids used while no lure, rod or location id has been set.
        /// </summary>
        private readonly string StartLureId = "id_0001";
        private readonly string StartFishingRodId = "id_0001";
        private readonly string StartLocationId = "id_0001";

        private List<string> _avaliableFishes = new List<string>();

        public void Initialize()
        {
            _numberOfCatchedRecord = Save.LoadNumberOfCatchedRecord();
            _weightOfCatchedRecord = Save.LoadWeightOfCatchedRecord();
            _experience = Save.LoadCharacterExperience();
            _level = GameBalance.Instance.GetLevelByExperience( _experience );

            if ( string.IsNullOrEmpty( _activeLureId ) )
            {
                _activeLureId = StartLureId;
            }

            if ( string.IsNullOrEmpty( _activeLocationId ) )
            {
                _activeLocationId = StartLocationId;
            }
        }

        public int Level => _level;
        public int Money => _money;

        public int NumberOfCatched
        {
            get => _numberOfCatched;
            set
            {
                _numberOfCatched = value;
                // Only strictly greater values count: with a record of 5, setting 6 flags and
                // saves 6, while setting 5 again does nothing.
                if ( _numberOfCatched > _numberOfCatchedRecord )
                {
                    GameSave.IsNewRecord = true;
                    NumberOfCatchedRecord = _numberOfCatched;
                }
            }
        }

        public int NumberOfCatchedRecord
        {
            get => _numberOfCatchedRecord;
            private set
            {
                _numberOfCatchedRecord = value;
                Save.SaveNumberOfCatchedRecord( _numberOfCatchedRecord );
            }
        }

        public float WeightOfCatched
        {
            get => _weightOfCatched;
            set
            {
                _weightOfCatched = value;
                // Character adds each fish's weight to this total, so the record holds the largest
                // total reached, not the heaviest single fish.
                if ( _weightOfCatched > _weightOfCatchedRecord )
                {
                    GameSave.IsNewRecord = true;
                    WeightOfCatchedRecord = _weightOfCatched;
                }
            }
        }

        public float WeightOfCatchedRecord
        {
            get => _weightOfCatchedRecord;
            private set
            {
                _weightOfCatchedRecord = value;
                Save.SaveWeightOfCatchedRecord( _weightOfCatchedRecord );
            }
        }

        public string ActiveLureId
        {
            get
            {
                // Reading an empty id also stores the start id, so later reads return it directly.
                if ( string.IsNullOrEmpty( _activeLureId ) )
                {
                    _activeLureId = StartLureId;
                }

                return _activeLureId;
            }
            set => _activeLureId = value;
        }

        public string ActiveFishingRodId
        {
            get
            {
                if ( string.IsNullOrEmpty( _activeFishingRodId ) )
                {
                    _activeFishingRodId = StartFishingRodId;
                }

                return _activeFishingRodId;
            }
            set => _activeFishingRodId = value;
        }

        public string ActiveLocationId => _activeLocationId;

        /// <summary>
        /// Fetched from Main.Instance on first use and cached, so Main.Instance must exist by then.
        /// </summary>
        private GameSave Save
        {
            get
            {
                if ( _gameSave == null )
                {
                    _gameSave = Main.Instance.Save;
                }

                return _gameSave;
            }
        }

        public void SetActiveLocation(string id)
        {
            _activeLocationId = id;
        }

        public int Experience
        {
            get => _experience;
            set
            {
                _experience = value;
                // Each assignment is written to the save at once; Level is not recomputed here.
                Save.SaveCharacterExperience( _experience );
            }
        }

        /// <summary>
        /// Assigned by HeadBehaviour.Initialize.
        /// </summary>
        public HeadBehaviour Head { get; set; }
    }
}
