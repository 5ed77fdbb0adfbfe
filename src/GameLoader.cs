/*
 * Keeps one live location object and one live fishing rod object. Before loading a replacement by
 * id, it destroys the previous one.
 */
using System;
using UltimateFishmaster;
using UltimateFishmaster.Data;
using UnityEngine;

namespace UltimateFishmaster
{
    public class GameLoader
    {
        private GameObject _locationGameObject;
        private GameObject _fishingRodGameObject;
        private GameObject _lureGameObject;

        public void LoadLocation(string id)
        {
            if (_locationGameObject != null)
            {
                UnityEngine.Object.Destroy(_locationGameObject);
            }
            // The active location is stored in the character's data before its prefab is looked up
            // with the same id.
            Main.Instance.Data.MainCharacter.Data.SetActiveLocation(id);
            GameObject lakePrefab = Main.Instance.Data.Loader.GetLocationById(id);
            _locationGameObject = GameObject.Instantiate(lakePrefab, Main.Instance.gameObject.transform);
        }

        public void LoadFishingRod(string id)
        {
            if (_fishingRodGameObject != null)
            {
                UnityEngine.Object.Destroy(_fishingRodGameObject);
            }
            // The character's LoadRod creates the rod, and the reference is kept here so the next
            // call can destroy it.
            _fishingRodGameObject = Main.Instance.Data.MainCharacter.LoadRod(id);
        }

        public void LoadLure(string id)
        {
            if (_lureGameObject != null)
            {
                UnityEngine.Object.Destroy(_lureGameObject);
            }
        }
    }
}
