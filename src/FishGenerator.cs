/*
 * Spawns and tracks the fish of the active location. Initialize destroys any fish left from an
 * earlier run and starts the Generate coroutine on Main's instance. Generate sets a fish count for
 * each spawn area from the location settings, picks fish ids by random chance rolls among the
 * unlocked fish, and builds one prefab per id through GenerateFish. It then waits two frame ends
 * before raising OnEndGenerateEventHandler. Update runs each fish's logic while a game is in
 * progress. A fish leaves the list through Remove when its catch starts, which also credits it to
 * the main character.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UltimateFishmaster;
using UltimateFishmaster.Data;
using UltimateFishmaster.UI;
using UltimateFishmaster.Utils;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
namespace UltimateFishmaster
{
    [Serializable]
    public sealed class FishGenerator
    {
        /// <summary>
        /// Holds the live fish. GenerateFish adds to it, Initialize empties it and Remove takes out
        /// caught fish.
        /// </summary>
        private List<FishBehaviourBase> _fishesList = new List<FishBehaviourBase>();
        private EventHandler _onEndGenerateEventHandler = new EventHandler();

        [SerializeField]
        private Transform _container;
        [SerializeField]
        private SpawnArea[] _spawnAreas;
        [SerializeField]
        private Transform _dieFishPosition;
        [SerializeField]
        private GameObject _fishPrefabObject;
        /// <summary>
        /// Counts the fish made since the last Initialize and gives each new fish a different
        /// sorting order offset.
        /// </summary>
        private int _countAdded;

        public EventHandler OnEndGenerateEventHandler { get { return _onEndGenerateEventHandler; } }
        public IEnumerable<FishBehaviourBase> FishesList { get { return _fishesList; } }
        public Vector2 DieFishPosition { get { return _dieFishPosition.position; } }

        public void Initialize()
        {
            _countAdded = 0;
            for (int i = 0; i < _fishesList.Count; i++)
            {
                // Destroys the fish objects from the previous generation before the list is
                // cleared, so they don't stay in the scene.
                Object.Destroy(_fishesList[i].gameObject);
            }
            _fishesList.Clear();
            // The coroutine runs on Main because this class is a plain serializable object, not a
            // MonoBehaviour.
            Main.Instance.StartCoroutine(Generate());
        }

        private IEnumerator Generate()
        {
            GameBalance.Instance.GetFishTable().CheckAvaliables();
            string locationId = Main.Instance.Save.GameData.ActiveLocation;
            LocationSettings location = GameBalance.Instance.GetLocation(locationId);
            List<string> hatchedList = Main.Instance.Save.GetHatchedList();
            
            for (int i = 0; i < _spawnAreas.Length; i++)
            {
                SpawnArea spawnArea = _spawnAreas[i];
                spawnArea.Initialize();
                // Close areas take the near counts and all other distances take the Far counts. A
                // type outside the four cases keeps whatever CountFish the area already had.
                if (spawnArea.Distance == SpawnArea.DistanceType.Close)
                {
                    switch (spawnArea.Type)
                    {
                        case SpawnArea.AreaType.Top:
                            spawnArea.CountFish = location.areaTop;
                            break;
                        case SpawnArea.AreaType.Middle:
                            spawnArea.CountFish = location.areaMiddle;
                            break;
                        case SpawnArea.AreaType.Down:
                            spawnArea.CountFish = location.areaDown;
                            break;
                        case SpawnArea.AreaType.Bottom:
                            spawnArea.CountFish = location.areaBottom;
                            break;
                    }
                }
                else
                {
                    switch (spawnArea.Type)
                    {
                        case SpawnArea.AreaType.Top:
                            spawnArea.CountFish = location.areaTopFar;
                            break;
                        case SpawnArea.AreaType.Middle:
                            spawnArea.CountFish = location.areaMiddleFar;
                            break;
                        case SpawnArea.AreaType.Down:
                            spawnArea.CountFish = location.areaDownFar;
                            break;
                        case SpawnArea.AreaType.Bottom:
                            spawnArea.CountFish = location.areaBottomFar;
                            break;
                    }
                }

                if (i == _spawnAreas.Length - 1)
                {
                    // The last area in the array gets half its count minus one, with integer
                    // division. For example, 10 becomes 4, 3 becomes 0 and 1 becomes -1, and zero
                    // or negative counts spawn nothing there.
                    spawnArea.CountFish = (spawnArea.CountFish / 2) - 1;
                }

                // The location id must be "id_" followed by a number, so "id_3" gives index 2. Any
                // other form makes int.Parse throw and ends the coroutine.
                int locationIndex = int.Parse(Main.Instance.Save.GameData.ActiveLocation.Replace("id_", string.Empty)) - 1;
                List<FishSettings> tempList = GameBalance.Instance.GetFishListByAreaType(spawnArea.Type, spawnArea.Distance, locationIndex);
                List<FishSettings> fishList = new List<FishSettings>();
                for (int j = 0; j < tempList.Count; j++)
                {
                    // A fish is kept if it has no unlock requirement or if its requirement is in
                    // the saved hatched list.
                    if (string.IsNullOrEmpty(tempList[j].avaliableAfterUnlock) || hatchedList.Contains(tempList[j].avaliableAfterUnlock))
                    {
                        fishList.Add(tempList[j]);
                    }
                }

                List<string> currentList = new List<string>();
                int iterationCounter = 0;
                // Collects up to CountFish ids with at most CountFish * 2 passes, so rare fish
                // can't keep the loop going forever. The same id can be picked more than once.
                while (currentList.Count < spawnArea.CountFish && iterationCounter < spawnArea.CountFish * 2)
                {
                    iterationCounter++;
                    fishList.Shuffle();
                    for (int j = 0; j < fishList.Count; j++)
                    {
                        // The integer Range leaves out 100000, so the roll runs from 0 to 99.999
                        // in steps of 0.001. A chance of 25 therefore passes about a quarter of
                        // the time.
                        float randomValue = Random.Range(0, 100000) / 1000f;
                        // After CountFish passes the roll is divided by four. With CountFish 5,
                        // from pass 6 on, a chance of 10 passes rolls under 40, which is about
                        // 40%.
                        if (iterationCounter > spawnArea.CountFish)
                        {
                            randomValue /= 4;
                        }

                        // A fish whose avalibale flag is false is never picked, whatever its
                        // chance.
                        if (fishList[j].chance >= randomValue && fishList[j].avalibale)
                        {
                            currentList.Add(fishList[j].id);
                            if (currentList.Count >= spawnArea.CountFish)
                            {
                                break;
                            }
                        }
                    }
                }

                // When the passes run out first, fewer fish than CountFish are spawned.
                int maxCount = Mathf.Min(currentList.Count, spawnArea.CountFish);
                for (int j = 0; j < maxCount; j++)
                {
                    GenerateFish(spawnArea, currentList[j]);
                }
            }
            // Waiting two frame ends means listeners, such as GameData's LateInitialize, run only
            // after every fish object exists.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            _onEndGenerateEventHandler.Invoke();
        }

        public void Update()
        {
            // Outside a game nothing moves. If there is no Main instance, the fish are still
            // updated.
            if (Main.Instance != null && !Main.Instance.IsGame)
            {
                return;
            }

            foreach (FishBehaviourBase fish in _fishesList)
            {
                if (fish != null)
                {
                    // A fish whose UpdateLogic returns false stops the loop, so the fish after it
                    // are not updated this frame.
                    if (!fish.UpdateLogic())
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one fish from the prefab. It gives the fish a random position, its skin, its
        /// data, a sorting offset, a scale based on its weight and a catch listener, then adds it
        /// to the list.
        /// </summary>
        private void GenerateFish(SpawnArea spawnArea, string id)
        {
            GameObject fishGameObject = Object.Instantiate(_fishPrefabObject);
            if (fishGameObject != null)
            {
                if (_container != null)
                {
                    fishGameObject.transform.parent = _container;
                }

                // The position is drawn uniformly within the spawn area's x and y bounds.
                float xPos = Random.Range(spawnArea.Value.xMin, spawnArea.Value.xMax);
                float yPos = Random.Range(spawnArea.Value.yMin, spawnArea.Value.yMax);
                fishGameObject.transform.position = new Vector2(xPos, yPos);
                FishBehaviourBase fishLogic = fishGameObject.GetComponent<FishBehaviourBase>();
                FishSettings settings = GameBalance.Instance.GetFish(id);
                fishLogic.Skin.Initialize(settings);
                _countAdded++;
                fishLogic.Renderer.SetSortingOrderOffset(_countAdded);
                // Data must be set before SpawnArea is assigned and before GetScale reads Weight.
                fishLogic.Data = GetData(settings);
                fishLogic.SetPrefabWeight(settings.prefabWeight);
                fishLogic.Data.SpawnArea = spawnArea;
                // When this fish's catch starts, Remove takes it out of the list.
                fishLogic.OnStartCatchEventHandler.AddListener(Remove);
                // If scaling throws, the fish keeps the prefab scale and its id is logged.
                try
                {
                    fishGameObject.transform.localScale = GetScale(settings.maxWeight, settings.minWeight, settings.minScale, settings.maxScale, fishLogic.Data.Weight);
                }
                catch
                {
                    Debug.Log(settings.id);
                }

                // For fish scaled above 1, the collider size is divided by the scale so its world
                // size stays the prefab's. At scale 2, a size of (1, 0.5) becomes (0.5, 0.25).
                if (fishGameObject.transform.localScale.x > 1f)
                {
                    CapsuleCollider2D fishCollider = fishGameObject.GetComponent<CapsuleCollider2D>();
                    float xScale = fishGameObject.transform.localScale.x;
                    fishCollider.size = new Vector2(fishCollider.size.x / xScale, fishCollider.size.y / xScale);
                }

                _fishesList.Add(fishLogic);
            }
        }

        private FishData GetData(FishSettings settings)
        {
            // Weight and speed are drawn uniformly between their minimum and maximum. Cost and
            // experience are copied straight from the settings.
            float weigth = Random.Range(settings.minWeight, settings.maxWeight);
            float speed = Random.Range(settings.minSpeed, settings.maxSpeed);
            return new FishData
            {
                Settings = settings,
                Weight = weigth,
                Speed = speed,
                Cost = settings.cost,
                Experience = settings.experience
            };
        }

        /// <summary>
        /// Maps weight linearly onto scale: maxWeight gives maxScale and minWeight gives minScale.
        /// With weight 1 to 3 and scale 0.5 to 1.5, a weight of 2 gives 50 percent and a scale of
        /// 1.0.
        /// </summary>
        private Vector3 GetScale(float maxWeight, float minWeight, float minScale, float maxScale, float weight)
        {
            float percentSumma = (minWeight - maxWeight) / 100;
            float scalePercentSumma = (maxScale - minScale) / 100;
            float percentForDisplay = (weight - maxWeight) / percentSumma;
            float scaleValueForDisplay = scalePercentSumma * percentForDisplay;
            float value = maxScale - scaleValueForDisplay;
            return new Vector3(value, value, 1);
        }

        /// <summary>
        /// Credits the fish's data to the main character and drops the fish, so Update no longer
        /// drives it.
        /// </summary>
        private void Remove(FishBehaviourBase fish)
        {
            if (fish != null)
            {
                Main.Instance.Data.MainCharacter.AddCatchedFish(fish.Data);
                _fishesList.Remove(fish);
            }
        }
    }
}
