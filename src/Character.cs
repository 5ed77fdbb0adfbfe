/*
 * Holds the player's fishing pawn and wires its parts together. Initialize creates fresh
 * CharacterData and sets up the head. LoadRod then instantiates the chosen rod prefab under the
 * rod container, attaches it to the hand joint and body, and builds the controller and animator
 * around it. UpdateLogic advances the rod, controller and animator, but only once a RodBehaviour
 * exists. Catches come in through AddCatchedFish, which updates running totals and experience and
 * raises the catch event. Initialize must run before LoadRod, because LoadRod writes into _data.
 */
using System;
using UltimateFishmaster.Data;
using UnityEngine;

namespace UltimateFishmaster
{
    public sealed class Character : MonoBehaviour
    {
        [SerializeField] private CharacterAnimator _characterAnimator;
        [SerializeField] private Transform _rodContainer;
        [SerializeField] private HingeJoint2D _hand;
        [SerializeField] private Rigidbody2D _rigidbody2D;
        [SerializeField] private HeadBehaviour _head;

        private RodBehaviour _rodBehaviour;
        private CharacterData _data;
        private PawnControllerTest _controller;

        /// <summary>
        /// Subscribers receive the caught fish and its zero-based catch index.
        /// </summary>
        private EventHandler<FishData, int> _onCatchedFishEventHandler = new EventHandler<FishData, int>();

        public PawnControllerTest Controller => _controller;

        public FishingRod FishingRod
        {
            get
            {
                if ( _rodBehaviour != null )
                {
                    return _rodBehaviour.Rod;
                }

                return null;
            }
        }

        public CharacterAnimator Animator => _characterAnimator;

        public CharacterData Data => _data;

        public Vector2 HandPosition
        {
            get { return _characterAnimator.Hand.transform.position; }
        }

        public EventHandler<FishData, int> OnCatchedFishEventHandler => _onCatchedFishEventHandler;

        public void Initialize()
        {
            _data = new CharacterData();
            _data.Initialize();
            _head.Initialize();
        }

        public GameObject LoadRod( string id )
        {
            
            // An empty or null id is replaced by the start rod id when ActiveFishingRodId is read,
            // so the loader below then receives that start id.
            _data.ActiveFishingRodId = id;
            _data.ActiveLureId = Main.Instance.Save.GameData.ActiveLure;

            var rodObject = Main.Instance.Data.Loader.GetFishingRodObjectById( _data.ActiveFishingRodId );
            var rod = GameObject.Instantiate( rodObject, _rodContainer );

            _rodBehaviour = rod.GetComponent<RodBehaviour>();
            if ( _rodBehaviour != null )
            {
                _characterAnimator.Reel = _rodBehaviour.Rod.Reel;
                _rodBehaviour.SetJoint( _hand );
                _rodBehaviour.SetRigidbody( _rigidbody2D );
                _rodBehaviour.Rod.ConnectToHand(
                    _rodContainer.GetComponent<Rigidbody2D>()
                );
                _rodBehaviour.Rod.Initialize( _data.ActiveFishingRodId, _data.ActiveLureId );
            }

            _controller = new PawnControllerTest( this, _rodBehaviour.Rod.Rope );
            _characterAnimator.Reel = _rodBehaviour.Rod.Reel;
            // Initialize starts the hand coroutine, which reads Reel and Controller after a short
            // delay, so both must be assigned before this call.
            _characterAnimator.Initialize();
            return rod;
        }

        public void UpdateLogic()
        {
            // Until LoadRod has produced a RodBehaviour, nothing is advanced.
            if ( _rodBehaviour != null )
            {
                _rodBehaviour.Rod.Update();
                _controller.Update();
                _characterAnimator.Update();
            }
        }

        public void AddCatchedFish(FishData data)
        {
            // The WeightOfCatched setter flags and saves a new record when this running total
            // exceeds the stored one.
            _data.WeightOfCatched += data.Weight;
            Main.Instance.Save.GameData.CharacterExperience += data.Experience;
            // The count is passed before it is incremented, so the first fish reports 0 and the
            // second reports 1.
            _onCatchedFishEventHandler.Invoke( data, _data.NumberOfCatched );
            _data.NumberOfCatched++;
        }
    }
}
