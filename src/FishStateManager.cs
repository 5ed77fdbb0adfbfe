/*
 * Chooses a fish's state and ticks it every frame. Outside fight, follow and slack, it switches
 * between angry and calm swimming at random every 2 to 3 seconds. Every 0.1 seconds it measures
 * the distance from the mouth to the lure joint, and starts following when the lure is empty,
 * ready and within FollowDistance. A following fish that loses those conditions drops back to the
 * angry state. Once the state is SlackState, no transitions are made here.
 */
using UnityEngine;
using UltimateFishmaster;

namespace UltimateFishmaster
{
    public abstract class FishStateManager
    {
        private const float MinStateWorkTime = 2f;
        private const float MaxStateWorkTime = 3f;
        private const float DelayedToChangeState = 0.1f;

        private FishStateBase _state;

        private float _dt;
        /// <summary>
        /// _nextTime starts at zero, so the first Update already picks a random swimming state.
        /// </summary>
        private float _nextTime;

        private float _time;
        private LureBehaviourBase _activeLure;

        public float FollowDistance = 1.6f;

        public FishStateManager(FishStateBase state)
        {
            SetState(state);
        }

        public FishStateManager(FishBehaviourBase behaviour)
        {
            SetState(new FishSimpleMoveState(behaviour));
        }

        public FishStateBase State
        {
            get { return _state; }
        }

        private LureBehaviourBase ActiveLure
        {
            get
            {
                if (_activeLure == null)
                {
                    _activeLure = Main.Instance.ActiveLure;
                }
                return _activeLure;
            }
        }

        public void Update()
        {
            if (Main.Instance != null && Main.Instance.IsGame == false)
            {
                return;
            }

            if ((_state is SlackState) == false)
            {
                _dt += Time.deltaTime;
                // The random timer never replaces a fight or follow state.
                if (_dt > _nextTime && (_state is FightFishState == false) && (_state is FollowFishState == false))
                {
                    _dt = 0;
                    _nextTime = GetTimeForSelectNextState();

                    if (IsSelectAngryState())
                    {
                        SetState(new AngryMoveState(_state.FishBehaviour));
                    }
                    else
                    {
                        SetState(new FishSimpleMoveState(_state.FishBehaviour));
                    }
                }

                _time += Time.deltaTime;
                if (_time > DelayedToChangeState)
                {
                    _time = 0;

                    // The whole anchor is multiplied by the facing sign, so it flips with the
                    // fish. For example, anchor (0.5, 0.1) at negative scale gives the offset
                    // (-0.5, -0.1).
                    Vector2 mouthPosition = (Vector2)_state.FishBehaviour.transform.position + _state.FishBehaviour.Joint.anchor * Mathf.Sign(_state.FishBehaviour.transform.localScale.x);
                    Vector2 lurePosition = ActiveLure.JointPosition;
                    var distance = Vector2.Distance(mouthPosition, lurePosition);

                    // Following starts only from calm or angry swimming; an existing follow or
                    // fight is left alone.
                    if (distance < FollowDistance && ActiveLure.IsEmpty && ActiveLure.IsReady)
                    {
                        if ((_state is FollowFishState == false) && (_state is FightFishState == false))
                        {
                            SetState(new FollowFishState(_state.FishBehaviour));
                        }
                    }
                    else if (_state is FollowFishState)
                    {
                        (_state as FollowFishState).ClearDebug();
                        SetState(new AngryMoveState(_state.FishBehaviour));

                        if ((_state.FishBehaviour as SimpleFishBehaviour) != null)
                        {
                            (_state.FishBehaviour as SimpleFishBehaviour).SetBigEye(false);
                        }
                        // Resetting _dt gives the angry state a full period before the random
                        // timer can replace it.
                        _dt = 0;
                    }
                }
            }

            // The current state is ticked even right after a transition above, so a new state gets
            // its first Update in the same frame.
            if (_state.FishBehaviour != null)
            {
                _state.Update();
            }
        }

        private bool IsSelectAngryState()
        {
            // Random.Range with ints excludes 100, so exactly 50 of the 100 values are even,
            // giving a 50% chance of the angry state.
            return Random.Range(0, 100) % 2 == 0;
        }

        private float GetTimeForSelectNextState()
        {
            return Random.Range(MinStateWorkTime, MaxStateWorkTime);
        }

        public void SetState(FishStateBase state)
        {
            _state = state;
        }
    }
}
