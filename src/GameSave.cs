/*
 * Keeps player settings and game progress as two JSON strings in PlayerPrefs, each loaded lazily
 * into a cached object on first access. Most Save/Get methods only change the cached GameSaveData,
 * so nothing reaches PlayerPrefs until SaveAll or SaveSettings serializes the objects. Lists of
 * ids are stored as single space-joined strings. Incubators are stored as '|'-separated "id#time"
 * records. Hatched fish and incubators also have in-memory lists that are written back whole, so
 * GetIncubators must run before AddIncubator or RemoveIncubator if saved incubators are to be
 * kept.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Random = UnityEngine.Random;

namespace UltimateFishmaster
{
	public sealed class GameSave
	{

		/// <summary>
		/// Static, so these values are shared by every GameSave instance, and this class never
		/// writes them to PlayerPrefs.
		/// </summary>
		public static float YourLastResult;
		public static float YourLastCountResult;

		/// <summary>
		/// Only the starting value of _countHatchers, which the CountHatchers getter replaces with
		/// GameData.CountHatchers (default 3).
		/// </summary>
		public const int CountFreeHatchers = 2;
		public const int MaxHatches = 6;

		private SettingsSaveData _settingsSaveData;
		private GameSaveData _gameDataSave;

		private int _countHatchers = CountFreeHatchers;

		public static bool IsNewRecord { get; set; }

		public int CountHatchers
		{
			get
			{
				// Every read refreshes the field from GameData, so the stored value always wins
				// over anything assigned to _countHatchers directly.
				_countHatchers = GetCountHatchers();
				return _countHatchers;
			}
			set
			{
				_countHatchers = value;
				SaveCountHatchers(_countHatchers);
			}
		}

		public static List<FishData> ResultData = new List<FishData>();

		private readonly string SettingsSaveKey = "settings_data_save";
		private readonly string GameDataSaveKey = "game_data_save";


		public SettingsSaveData SettingsData
		{
			get
			{
				// PlayerPrefs returns an empty string for a missing key; when the JSON gives no
				// object, the next check substitutes a default instance, so this getter never
				// returns null.
				if (_settingsSaveData == null)
				{
					var json = PlayerPrefs.GetString(SettingsSaveKey);
					_settingsSaveData = JsonUtility.FromJson<SettingsSaveData>(json);
				}
				if (_settingsSaveData == null)
				{
					_settingsSaveData = new SettingsSaveData();
				}
				return _settingsSaveData;
			}
		}

		public GameSaveData GameData
		{
			get
			{
				if (_gameDataSave == null)
				{
					var json = PlayerPrefs.GetString(GameDataSaveKey);
					_gameDataSave = JsonUtility.FromJson<GameSaveData>(json);
				}
				if (_gameDataSave == null)
				{
					_gameDataSave = new GameSaveData();
				}
				return _gameDataSave;
			}
		}

		/// <summary>
		/// SaveGameData is private, so this is the only public way to write game data to
		/// PlayerPrefs.
		/// </summary>
		public void SaveAll()
		{
			SaveSettings();
			SaveGameData();
		}

		public void SaveSettings()
		{
			// Reading SettingsData here loads or creates the cached instance, so _settingsSaveData
			// is set before it is serialized.
			if (SettingsData == null)
			{
				_settingsSaveData = new SettingsSaveData();
			}
			var json = JsonUtility.ToJson(_settingsSaveData);
			PlayerPrefs.SetString(SettingsSaveKey, json);
		}

		private void SaveGameData()
		{
			if (GameData == null)
			{
				_gameDataSave = new GameSaveData();
			}
			var json = JsonUtility.ToJson(_gameDataSave);
			PlayerPrefs.SetString(GameDataSaveKey, json);
		}

		/// <summary>
		/// Replaces both caches with whatever is stored; if a key is missing, the field may end up
		/// null, and the next getter access then creates a default.
		/// </summary>
		public void LoadAll()
		{
			var settingsJson = PlayerPrefs.GetString(SettingsSaveKey);
			_settingsSaveData = JsonUtility.FromJson<SettingsSaveData>(settingsJson);

			var gameDataJson = PlayerPrefs.GetString(GameDataSaveKey);
			_gameDataSave = JsonUtility.FromJson<GameSaveData>(gameDataJson);
		}

		public void DeleteAll()
		{
			DeleteGameSave();
			_settingsSaveData = new SettingsSaveData();
			PlayerPrefs.DeleteKey(SettingsSaveKey);
		}

		/// <summary>
		/// The hatched and incubator caches are reset too, so later saves do not write stale lists
		/// into the new data.
		/// </summary>
		public void DeleteGameSave()
		{
			_gameDataSave = new GameSaveData();
			_hatchedFishes = new List<string>();
			_incubatorsData = new List<IncubatorData>();
			PlayerPrefs.DeleteKey(GameDataSaveKey);
		}

		/// <summary>
		/// Like the other Save* setters below, this only updates the cached GameData; it persists
		/// on the next SaveAll.
		/// </summary>
		public void SaveTutorialStatus(Tutorial.Status tutorialStatus)
		{
			GameData.TutorialStatus = (int)tutorialStatus;
		}

		public Tutorial.Status GetTutorialStatus()
		{
			return (Tutorial.Status)GameData.TutorialStatus;
		}

		public void SaveWeightOfCatchedRecord(float value)
		{
			GameData.RecordWeight = value;
		}

		public float LoadWeightOfCatchedRecord()
		{
			return GameData.RecordWeight;
		}

		public void SaveNumberOfCatchedRecord(int value)
		{
			GameData.RecordCount = value;
		}

		public void SaveCharacterExperience(int experience)
		{
			GameData.CharacterExperience = experience;
		}

		public int LoadCharacterExperience()
		{
			return GameData.CharacterExperience;
		}

		public int LoadNumberOfCatchedRecord()
		{
			return GameData.RecordCount;
		}

		public void SaveGlobalTimerValue(float value)
		{
			GameData.GameTimer = value;
		}

		public float GetGlobalTimerValue()
		{
			return GameData.GameTimer;
		}

		public void SaveCountHatchers(int value)
		{
			GameData.CountHatchers = value;
		}

		private int GetCountHatchers()
		{
			return GameData.CountHatchers;
		}


		/// <summary>
		/// Ids must not contain spaces, because the getter splits on ' '; an empty list is stored
		/// as "", which reads back as an empty list.
		/// </summary>
		public void SaveAvaliablesFishList(List<string> list)
		{
			GameData.AvaliablesFishList = string.Join(" ", list.ToArray());
		}

		public List<string> GetAvaliablesFishList()
		{
			if (!string.IsNullOrEmpty(GameData.AvaliablesFishList))
				return GameData.AvaliablesFishList.Split(' ').ToList();

			return new List<string>();
		}

		private void SaveHatchedFishList(List<string> list)
		{
			GameData.HatchedFishList = string.Join(" ", list.ToArray());
		}

		private List<string> GetHatchedFishList()
		{
			if (!string.IsNullOrEmpty(GameData.HatchedFishList))
				return GameData.HatchedFishList.Split(' ').ToList();

			return new List<string>();
		}
		/// <summary>
		/// An empty cache counts as "not loaded", so an empty stored list is parsed again on every
		/// call.
		/// </summary>
		private List<string> _hatchedFishes = new List<string>();

		public List<string> GetHatchedList()
		{
			if (_hatchedFishes.Count == 0)
			{
				_hatchedFishes = GetHatchedFishList();
			}

			return _hatchedFishes;
		}

		public bool IsHatchedFish(string id)
		{
			return GetHatchedList().Contains(id);
		}

		public void AddHatchedFish(string id)
		{
			if (_hatchedFishes.Count == 0)
			{
				_hatchedFishes = GetHatchedFishList();
			}
			// Duplicates are skipped, and the full list is rewritten to GameData on every call.
			if (!_hatchedFishes.Contains(id)) _hatchedFishes.Add(id);
			SaveHatchedFishList(_hatchedFishes);
		}

		/// <summary>
		/// Stays empty until GetIncubators or AddIncubator fills it; SaveIncubators writes this
		/// whole list back, replacing the stored string.
		/// </summary>
		private List<IncubatorData> _incubatorsData = new List<IncubatorData>();
		public void AddIncubator(string id)
		{
			// The limit comes from GameData.CountHatchers: with 3 hatchers and 3 incubators in the
			// list, a fourth id is ignored.
			if (!_incubatorsData.Exists(item => item.id == id) && _incubatorsData.Count < CountHatchers)
			{
				IncubatorData data = new IncubatorData();
				data.id = id;
				_incubatorsData.Add(data);
				// Stamps the entry just appended, which OnGetTime finds as the last element.
				OnGetTime(UnbiasedTime.Instance.Now());
			}
		}

		public void RemoveIncubator(string id)
		{
			if (_incubatorsData.Exists(item => item.id == id))
			{
				IncubatorData data = _incubatorsData.Find(item => item.id == id);
				_incubatorsData.Remove(data);
				SaveIncubators();
				// Keeps the field at no less than 3: one remaining incubator gives 3, five give 5;
				// GameData.CountHatchers is unchanged.
				_countHatchers = Mathf.Clamp(_incubatorsData.Count, 3, int.MaxValue);
			}
		}

		private void OnGetTime(DateTime time)
		{
			// Relies on the newest incubator being last in the list.
			_incubatorsData[_incubatorsData.Count - 1].time = time;
			SaveIncubators();
		}

		private void SaveIncubators()
		{
			char sp = '|';
			string res = string.Empty;
			foreach (IncubatorData data in _incubatorsData)
			{
				// Records "a#t1" and "b#t2" build "a#t1|b#t2|", and TrimEnd removes the trailing
				// separator.
				res += data.ToString() + sp;
			}
			res = res.TrimEnd(sp);

			GameData.IncubatorsSave = res;
		}

		public List<IncubatorData> GetIncubators()
		{
			char sp = '|';
			string str = GameData.IncubatorsSave;
			// An empty stored string returns a fresh list and leaves the cache untouched;
			// otherwise the cache itself is rebuilt and returned, so callers share it.
			if (!string.IsNullOrEmpty(str))
			{
				List<string> lines = str.Split(sp).ToList();
				_incubatorsData = new List<IncubatorData>();
				foreach (string line in lines)
				{
					// Skips empty segments, for example from "a#t1||b#t2".
					if (!string.IsNullOrEmpty(line))
					{
						_incubatorsData.Add(new IncubatorData(line));
					}
				}
				return _incubatorsData;
			}

			return new List<IncubatorData>();
		}

		public void SetIncubatorTime(string id, DateTime time)
		{
			// The id must already be in the in-memory list; otherwise Find yields null and the
			// assignment throws.
			IncubatorData data = _incubatorsData.Find(item => item.id == id);
			data.time = time;
			SaveIncubators();
		}

		/// <summary>
		/// One incubator slot, serialized as "id#time" with an invariant-culture timestamp.
		/// </summary>
		public class IncubatorData
		{
			public string id;
			public DateTime time;
			private float _timeInSconds;

			private readonly char separator = '#';

			public IncubatorData()
			{

			}

			public IncubatorData(string str)
			{
				// The string must contain '#', or reading res[1] throws; the id must not contain
				// '#' or '|'.
				string[] res = str.Split(separator);
				id = res[0];
				// If parsing fails, TryParse leaves time at DateTime.MinValue.
				DateTime.TryParse(res[1], CultureInfo.InvariantCulture, DateTimeStyles.None, out time);
			}

			public override string ToString()
			{
				// The invariant general format keeps whole seconds only, so fractional seconds are
				// lost on the round trip.
				return id + separator + time.ToString(CultureInfo.InvariantCulture);
			}

		}

		/// <summary>
		/// Serialized with JsonUtility, which writes its public fields.
		/// </summary>
		[Serializable]
		public class SettingsSaveData
		{
			public bool Vibro = false;
			public bool Sound = true;
			public string Lang = "en";
			public bool IsShowGizmo = false;
		}

		[Serializable]
		public class GameSaveData
		{
			public float RecordWeight;
			public int RecordCount;
			public float GameTimer;
			public int TutorialStatus;
			public bool TutorialIncubatorShown;
			public int CharacterExperience;

			/// <summary>
			/// A fresh save starts with one unlocked and active id in each category.
			/// </summary>
			public string AvaliableLuresList = "id_0001";
			public string AvaliableRodsList = "id_0001";
			public string AvaliableHeadsList = "id_0001";
			public string AvaliablesFishList;
			public string AvaliableLocations = "id_0001";

			public string ActiveLocation = "id_0001";
			public string ActiveLure = "id_0001";
			public string ActiveRod = "id_0001";
			public string ActiveHead = "id_0001";

			public string NewCatchedFishes;
			public string NewHatchFishes;
			public string CatchedFishList;
			public string HatchedFishList;
			public string IncubatorsSave;
			public int CountHatchers = 3;

			public int Money;

			public bool IsUnlockedSecondLocation;
			public int CountSessions;
			public string DailyRewardShownTimeString;

			public string OneDayBonusString;
			public string OneWeekBonusString;
			public string DoubleBonusString;

			public string FishCoinsBonusTimeString;

			public string CloseAppString;
			public bool NeedAnimateGears;
			public bool IsOpenGears;
			public int CountFishOnFirstRod;
			public int CountShowResultWindow = -1;
			public int CountBonusCoins;
			public bool NoAds;

			public int GdprAnswer;


			/// <summary>
			/// These DateTime values live in strings because JsonUtility does not serialize
			/// DateTime. An empty string is first filled with default(DateTime), so the getter
			/// returns DateTime.MinValue and also changes the field.
			/// </summary>
			public DateTime DailyRewardShownTime
			{
				get
				{
					if (string.IsNullOrEmpty(DailyRewardShownTimeString))
					{
						DailyRewardShownTimeString = new DateTime().ToString(CultureInfo.InvariantCulture);
					}
					return DateTime.Parse(DailyRewardShownTimeString, CultureInfo.InvariantCulture);
				}
				set
				{
					DailyRewardShownTimeString = value.ToString(CultureInfo.InvariantCulture);
				}
			}

			public DateTime OneDayBonus
			{
				get
				{
					if (string.IsNullOrEmpty(OneDayBonusString))
					{
						OneDayBonusString = new DateTime().ToString(CultureInfo.InvariantCulture);
					}
					return DateTime.Parse(OneDayBonusString, CultureInfo.InvariantCulture);
				}
				set
				{
					OneDayBonusString = value.ToString(CultureInfo.InvariantCulture);
				}
			}

			public DateTime OneWeekBonus
			{
				get
				{
					if (string.IsNullOrEmpty(OneWeekBonusString))
					{
						OneWeekBonusString = new DateTime().ToString(CultureInfo.InvariantCulture);
					}
					return DateTime.Parse(OneWeekBonusString, CultureInfo.InvariantCulture);
				}
				set
				{
					OneWeekBonusString = value.ToString(CultureInfo.InvariantCulture);
				}
			}

			public DateTime DoubleBonus
			{
				get
				{
					if (string.IsNullOrEmpty(DoubleBonusString))
					{
						DoubleBonusString = new DateTime().ToString(CultureInfo.InvariantCulture);
					}
					return DateTime.Parse(DoubleBonusString, CultureInfo.InvariantCulture);
				}
				set
				{
					DoubleBonusString = value.ToString(CultureInfo.InvariantCulture);
				}
			}
			public DateTime FishCoinsBonusTime
			{
				get
				{
					if (string.IsNullOrEmpty(FishCoinsBonusTimeString))
					{
						FishCoinsBonusTimeString = new DateTime().ToString(CultureInfo.InvariantCulture);
					}
					return DateTime.Parse(FishCoinsBonusTimeString, CultureInfo.InvariantCulture);
				}
				set
				{
					FishCoinsBonusTimeString = value.ToString(CultureInfo.InvariantCulture);
				}
			}
			public DateTime CloseApp
			{
				get
				{
					if (string.IsNullOrEmpty(CloseAppString))
					{
						CloseAppString = new DateTime().ToString(CultureInfo.InvariantCulture);
					}
					return DateTime.Parse(CloseAppString, CultureInfo.InvariantCulture);
				}
				set
				{
					CloseAppString = value.ToString(CultureInfo.InvariantCulture);
				}
			}

			/// <summary>
			/// Fills in any unset bonus times. DoubleBonus goes 3 hours into the past, so IsAdBonus
			/// is false right away (180 minutes ≥ 120).
			/// </summary>
			public void CheckTimes()
			{
				if (DoubleBonus.Equals(DateTime.MinValue))
				{
					DoubleBonus = UnbiasedTime.Instance.Now().AddHours(-3);
				}
				if (OneWeekBonus.Equals(DateTime.MinValue))
				{
					OneWeekBonus = UnbiasedTime.Instance.Now();
				}
				if (OneDayBonus.Equals(DateTime.MinValue))
				{
					OneDayBonus = UnbiasedTime.Instance.Now();
				}
			}

			/// <summary>
			/// True for 120 minutes after DoubleBonus is set. For example, a value set 30 minutes
			/// ago gives true, and one set 150 minutes ago gives false.
			/// </summary>
			public bool IsAdBonus
			{
				get
				{
					if (DoubleBonus.Equals(DateTime.MinValue))
					{
						DoubleBonus = UnbiasedTime.Instance.Now().AddHours(-3);
					}
					var delta = (UnbiasedTime.Instance.Now() - DoubleBonus).TotalMinutes;
					if (delta < 120)
					{
						return true;
					}
					else return false;
				}
			}

			/// <summary>
			/// An unset time is reset to now, giving a delta of 0, so this is false until 5 full
			/// days have passed.
			/// </summary>
			public bool IsWeekBonus
			{
				get
				{
					if (OneWeekBonus.Equals(DateTime.MinValue))
					{
						OneWeekBonus = UnbiasedTime.Instance.Now();
					}
					var delta = (UnbiasedTime.Instance.Now() - OneWeekBonus).TotalDays;
					if (delta >= 5)
					{
						return true;
					}
					else return false;
				}
			}

			/// <summary>
			/// Same scheme as IsWeekBonus with a one-day threshold.
			/// </summary>
			public bool IsDayBonus
			{
				get
				{
					if (OneDayBonus.Equals(DateTime.MinValue))
					{
						OneDayBonus = UnbiasedTime.Instance.Now();
					}
					var delta = (UnbiasedTime.Instance.Now() - OneDayBonus).TotalDays;
					if (delta >= 1)
					{
						return true;
					}
					else return false;
				}
			}


			public void AddAvaliableLocation(string id)
			{
				AvaliableLocations = AddStringToList(AvaliableLocations, id);
			}

			public void AddAvaliableLure(string id)
			{
				AvaliableLuresList = AddStringToList(AvaliableLuresList, id);
			}

			public void AddAvaliableRod(string id)
			{
				AvaliableRodsList = AddStringToList(AvaliableRodsList, id);
			}
			public void AddNewCatchedFish(string id)
			{
				NewCatchedFishes = AddStringToList(NewCatchedFishes, id);
			}

			public void AddNewHatchFish(string id)
			{
				NewHatchFishes = AddStringToList(NewHatchFishes, id);
			}

			public void AddAvaliableHead(string id)
			{
				AvaliableHeadsList = AddStringToList(AvaliableHeadsList, id);
			}

			public void AddCatchedFish(string id)
			{
				CatchedFishList = AddStringToList(CatchedFishList, id);
			}

			public void ClearNewCatchedFishList()
			{
				NewCatchedFishes = string.Empty;
			}

			public void ClearNewHatchFishList()
			{
				NewHatchFishes = string.Empty;
			}

			public List<string> GetNewCatchedFishList()
			{
				return GetListByString(NewCatchedFishes);
			}

			public List<string> GetNewHatchFishList()
			{
				return GetListByString(NewHatchFishes);
			}

			public List<string> GetCatchedFishList()
			{
				return GetListByString(CatchedFishList);
			}

			public List<string> GetAvaliableLocations()
			{
				return GetListByString(AvaliableLocations);
			}


			public List<string> GetAvaliableLures()
			{
				return GetListByString(AvaliableLuresList);
			}

			public List<string> GetAvaliableRods()
			{
				return GetListByString(AvaliableRodsList);
			}

			public bool IsCatchedFish(string id)
			{
				return GetCatchedFishList().Contains(id);
			}

			public List<string> GetAvaliableHeads()
			{
				return GetListByString(AvaliableHeadsList);
			}

			/// <summary>
			/// Adding "id_0002" to "id_0001" gives "id_0001 id_0002"; adding an id already present
			/// leaves the string unchanged.
			/// </summary>
			private string AddStringToList(string listLine, string strValue)
			{
				List<string> list = GetListByString(listLine);

				if (!list.Contains(strValue)) list.Add(strValue);
				return string.Join(" ", list.ToArray());
			}

			private List<string> GetListByString(string strLine)
			{
				if (!string.IsNullOrEmpty(strLine))
					return strLine.Split(' ').ToList();

				return new List<string>();
			}

			/// <summary>
			/// Starts both bonus clocks now: IsDayBonus turns true after 1 day, and IsWeekBonus
			/// after 5.
			/// </summary>
			public void RegisterStartGameDate()
			{
				OneDayBonus = UnbiasedTime.Instance.Now();
				OneWeekBonus = UnbiasedTime.Instance.Now();
			}

		}

		private EventHandler _onClearEventHandler = new EventHandler();

		public EventHandler OnClearEventHandler { get { return _onClearEventHandler; } }

		/// <summary>
		/// Listeners are invoked after the data and keys are reset, so they see the cleared state.
		/// </summary>
		public void ClearAllSave()
		{
			DeleteAll();
			_onClearEventHandler.Invoke();
		}
	}
}
