/*
 * Loads game balance data from spreadsheet tables and hands typed settings records to the rest of
 * the game through one lazily created instance. That instance owns a sheets document. Load
 * initializes the document's tables, requests every table from the cloud connector and subscribes
 * ParseData, which parses each returned JSON payload into the table of the same name, raises the
 * end-load event and then unsubscribes. Getters look tables up by name and cast them: global, dev,
 * shop and fish data are cached on first success, while rods, lures, locations, experience and
 * locales are fetched on every call. Missing global or dev records fall back to default values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UltimateFishmaster;
using UnityEngine;

namespace UltimateFishmaster.Data
{
    public class GameBalance
    {
        private EventHandler _onEndLoadDataEventHandler = new EventHandler();
        private FishmasterSheetsDocument _document = new FishmasterSheetsDocument();
        private GameSettings _global;
        private DevSettings _devSettings;
        private FishTable _fishTable;
        private ShopTable _shopTable;
        private static GameBalance _instance = null;

        public static GameBalance Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GameBalance();
                }
                return _instance;
            }

        }
        public EventHandler OnEndLoadDataEventHandler { get { return _onEndLoadDataEventHandler; } }

        public GameSettings GlobalData
        {
            get
            {
                if (_global == null)
                {
                    _global = GetTable(FishmasterSheetsDocument.TableGlobalName).Get(string.Empty) as GameSettings;
                }
                if (_global == null)
                {
                    _global = new GameSettings().SetDefaultValues();
                }
                return _global;
            }
        }

        public DevSettings DevSettings
        {
            get
            {
                // The dev record is selected by the devId of the global settings, so global data
                // is resolved first; GlobalData substitutes defaults rather than returning null.
                if (_devSettings == null && GlobalData != null)
                {
                    var devId = GlobalData.devId;
                    _devSettings = GetTable(FishmasterSheetsDocument.TableDevName).Get(devId) as DevSettings;
                }
                if (_devSettings == null)
                {
                    _devSettings = new DevSettings().SetDefaultValues();
                }
                return _devSettings;
            }
        }

        public ShopTable Shop
        {
            get
            {
                if (_shopTable == null)
                {
                    // Only a successful cast is kept; if the table is missing, null is returned
                    // and the lookup repeats on the next access.
                    _shopTable = GetTable(FishmasterSheetsDocument.TableShopName) as ShopTable;
                }
                return _shopTable;
            }
        }

        public void Load()
        {
            // Tables must exist before the response arrives, because ParseData finds them by name
            // in this document.
            _document.InitializeTables();
            CloudConnectorCore.GetAllTables(true);
            // ParseData removes itself after handling a getAllTables response without error, so
            // each call to Load covers one such response.
            CloudConnectorCore.processedResponseCallback.AddListener(ParseData);
        }

        public void InitializeWithoutLoading(SheetsDataList sheetsDataList)
        {
            // Fills the document from data already in hand; no cloud request is made and the
            // end-load event is not raised here.
            _document.InitializeWithoutLoading(sheetsDataList);
        }

        public FishSettings GetFish(string id)
        {
            if (_fishTable == null)
            {
                _fishTable = GetTable(FishmasterSheetsDocument.TableFishesName) as FishTable;
            }

            return _fishTable?.Get(id);
        }

        public FishingRodSettings GetRod(string id)
        {
            var table = GetTable(FishmasterSheetsDocument.TableFishingRodsName) as FishingRodTable;
            return table?.Get(id);
        }

        public LureSettings GetLure(string id)
        {
            var table = GetTable(FishmasterSheetsDocument.TableLuresName) as LureTable;
            return table?.Get(id);
        }

        public LocationSettings GetLocation(string id)
        {
            var table = GetLocationsTable();
            return table?.Get(id);
        }

        public int GetLevelByExperience(int exp)
        {
            var experienceTable = GetTable(FishmasterSheetsDocument.TableExperienceName) as ExperienceTable;
            // Stays 1 when the experience table is missing; otherwise the matched row's id is
            // parsed, so an id of "5" gives level 5 and a non-numeric id makes TryParse set the
            // result to 0.
            int result = 1;
            if (experienceTable != null)
            {
                var experienceSettings = experienceTable.GetByExperience(exp);
                int.TryParse(experienceSettings.id, out result);
            }
            return result;
        }

        public LocalizeTable GetLocales()
        {
            return GetTable(FishmasterSheetsDocument.TableLocalizeName) as LocalizeTable;
        }

        public List<FishSettings> GetFishListByAreaType(SpawnArea.AreaType type, SpawnArea.DistanceType distance, int locationNumber = 0)
        {
            var result = new List<FishSettings>();
            if (_fishTable == null)
            {
                _fishTable = GetTable(FishmasterSheetsDocument.TableFishesName) as FishTable;
            }
            if (_fishTable != null)
            {
                // Enum names are lowercased to match the sheet strings, and a fish with
                // avaliableAfterLake 2 appears only when locationNumber is 2 or more; with the
                // default 0, only fish whose value is 0 or less qualify.
                return _fishTable.List.ToList().FindAll(item => item.area == type.ToString().ToLower() && item.distance == distance.ToString().ToLower() && item.avaliableAfterLake <= locationNumber);
            }
            return result;
        }

        public FishTable GetFishTable()
        {
            return GetTable(FishmasterSheetsDocument.TableFishesName) as FishTable;
        }

        public LocationTable GetLocationsTable()
        {
            return GetTable(FishmasterSheetsDocument.TableLocationsName) as LocationTable;
        }

        private IBalanceTable<TableEntity> GetTable(string tableName)
        {
            return _document.GetTable(tableName);
        }

        void ParseData(CloudConnectorCore.QueryType query, List<string> objTypeNames, List<string> jsonData)
        {
            try
            {
                if (query == CloudConnectorCore.QueryType.getAllTables)
                {
                    // Names and payloads are paired by index; names with no matching table in the
                    // document are skipped.
                    for (int i = 0; i < objTypeNames.Count; i++)
                    {
                        var table = _document.GetTable(objTypeNames[i]);
                        if (table != null)
                        {
                            table.Parse(jsonData[i]);
                        }
                    }

                    // Raised only after every payload has been parsed, so listeners read complete
                    // tables.
                    _onEndLoadDataEventHandler.Invoke();

                    CloudConnectorCore.processedResponseCallback.RemoveListener(ParseData);
                }
            }
            catch (Exception e)
            {
                // After an exception the event is not raised and the listener stays subscribed for
                // a later response.
                Debug.Log(e);
            }
        }

    }
}
