/*
 * Drives the character's arm poses. Initialize starts a coroutine on the owning Character. After a
 * short delay, that coroutine keeps the hand IK target following the reel's movement, swings it
 * sideways and plays the reel sound while reeling. Update, called from Character.UpdateLogic, sets
 * the animator's move-back flag from the mouse button and aligns the left hand to the right hand's
 * angle, adding a swing while reeling. PlayAnimationCatchedFish runs a separate coroutine that
 * sweeps the hand between two local positions and back.
 */
using System;
using System.Collections;
using UnityEngine;

namespace UltimateFishmaster
{
    [Serializable]
    public class CharacterAnimator
    {
        [SerializeField] private Character _character;

        /// <summary>
        /// Local positions of the hand IK target at the two ends of the catch animation.
        /// </summary>
        private readonly Vector2 StartHandPosition = new Vector2( -0.1f, 0.7f );
        private readonly Vector2 EndHandPosition = new Vector2( 1.3f, 0.2f );

        private GameObject _reel;

        [SerializeField] private GameObject _handIK;
        [SerializeField] private Animator _animator;
        [SerializeField] private HingeJoint2D _leftHand;
        [SerializeField] private HingeJoint2D _rightHand;
        
        private bool _isInit;
        
        private const float DelayToInitializeIK = 0.3f;
        private const float LerpHandSpeed = 0.8f;
        private const float RightHandAngleOffset = 34f;
        private const float PingPongHandSpeed = 3f;
        private const float MoveHandSpeed = 2f;
        private const float PingPongHandLength = 0.3f;

        public GameObject Hand => _handIK;

        public GameObject Reel
        {
            get => _reel;
            set => _reel = value;
        }

        public void Initialize()
        {
            _character.StartCoroutine(UpdateHandPosition());
        }

        /// <summary>
        /// Records the reel and hand positions once. Each frame after that, it targets the recorded
        /// hand position plus the reel's displacement since then plus the swing offset. Lerp with
        /// 0.8 covers 80% of the remaining gap per frame, so a 1 unit gap shrinks to 0.2 after one
        /// frame. The loop never exits on its own.
        /// </summary>
        private IEnumerator UpdateHandPosition()
        {
            yield return new WaitForSeconds(DelayToInitializeIK);
            Vector3 reelPos = _reel.transform.position;
            Vector3 handPos = _handIK.transform.position;
            while (true)
            {
                Vector3 dist = _reel.transform.position - reelPos;
                var handPosition = _handIK.transform.position;

                if( _character.Controller.IsReeling && AudioManager.Instance != null )
                {
                    AudioManager.Instance.PlayReel();
                }
                Vector3 endPosition = handPos + dist + PingPongHandPosition( _character.Controller.IsReeling );
                _handIK.transform.position =
                    Vector2.Lerp( handPosition, endPosition, LerpHandSpeed );

                yield return new WaitForEndOfFrame();
                _isInit = true;
            }
        }
        
        public void Update()
        {
            // Outside a game session the pose is left as it is.
            if ( Main.Instance != null && Main.Instance.IsGame == false )
            {
                return;
            }

            if ( Reel == null )
            {
                return;
            }
            
            // Pulling back is animated only while the left mouse button is held and ActiveLure is
            // not empty.
            bool moveBack = Input.GetMouseButton( 0 ) && !Main.Instance.ActiveLure.IsEmpty;
            _animator.SetBool( "IsMoveBack", moveBack );

            float pingPongAngle = _character.Controller.IsReeling ? GetPingPongAngle() : 0;
            
            float angle = _rightHand.transform.eulerAngles.z;
            // Example: with the right hand at 90° and a swing of 9°, the left hand is set to 90 -
            // 34 + 9 = 65°.
            float angleSum = angle - RightHandAngleOffset + pingPongAngle;
            if ( _leftHand != null )
            {
                _leftHand.transform.eulerAngles = new Vector3( 0, 0, angleSum );
            }
        }

        public void PlayAnimationCatchedFish()
        {
            _character.StartCoroutine( CatchedAnimation() );
        }
        
        /// <summary>
        /// t moves by twice the frame time, so each leg takes about half a second. t may overshoot
        /// 1, but Vector2.Lerp clamps it, so the hand rests at the end point before the second loop
        /// brings it back.
        /// </summary>
        private IEnumerator CatchedAnimation()
        {
            float t = 0f;
            if ( AudioManager.Instance != null )
            {
                AudioManager.Instance.PlayCatchFish();
            }
            while ( t <= 1f )
            {
                t += Time.deltaTime * 2f;
                var pos = Vector2.Lerp( StartHandPosition, EndHandPosition, t );
                _handIK.transform.localPosition = pos;
                yield return new WaitForEndOfFrame();
            }

            while ( t > 0f )
            {
                t -= Time.deltaTime * 2f;
                var pos = Vector2.Lerp( StartHandPosition, EndHandPosition, t );
                _handIK.transform.localPosition = pos;
                yield return new WaitForEndOfFrame();  
            }
        }

        private Vector3 PingPongHandPosition( bool isReeling )
        {
            if ( isReeling )
            {
                var time = Time.time * PingPongHandSpeed;
                // PingPong runs between 0 and 0.3, so x swings between -0.1 and 0.2.
                var x = Mathf.PingPong( time, PingPongHandLength ) - 0.1f;
                return new Vector3( x, 0, 0 );
            }

            return Vector3.zero;
        }

        private float GetPingPongAngle()
        {
            var time = Time.time * PingPongHandSpeed;
            var angle = 60;
            // The angle swings between 0 and 0.3 × 60 = 18 degrees.
            return Mathf.PingPong( time, PingPongHandLength ) * angle;
        }
    }
}
