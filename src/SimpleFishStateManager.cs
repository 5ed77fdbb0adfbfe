/*
 * Concrete state manager that only forwards both constructors to FishStateManager, starting either
 * from a given state or from calm swimming.
 */
using UnityEngine;
using UltimateFishmaster;

namespace UltimateFishmaster
{
    public class SimpleFishStateManager : FishStateManager
    {

        public SimpleFishStateManager(FishStateBase state) : base(state)
        {
        }

        public SimpleFishStateManager(FishBehaviourBase behaviour) : base(behaviour)
        {
        }
    }
}
