/// <summary>
/// Moves a dragonfly between random points inside the box colliders of every DragonflyArea, an
/// empty marker component. Start gathers those colliders and picks a target. Each Update then
/// either lerps toward the target or, within 0.1 units of it, hovers with a small bob until the
/// stay time runs out and NextPoint picks again.
/// </summary>
public class DragonflyArea : UnityEngine.MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
namespace UltimateFishmaster
{
    using UnityEngine;

    public class Dragonfly : MonoBehaviour
    {
        private const float MinStayTime = 3f;

        private const float MaxStayTime = 5f;

        private const float MagnitudeOfError = 0.1f;

        private const float PingPongOffset = 0.05f;

        private const float PingpontTimeSpeed = 0.1f;

        /// <summary>
        /// Filled once in Start, so areas created later are never used.
        /// </summary>
        private BoxCollider2D[] _rect;

        [SerializeField]
        private float _speed = 8f;

        private Vector2 _startPosition;

        private Vector2 _endPosition;

        /// <summary>
        /// Seconds since the last NextPoint. It is reset only there, so it spans both the flight
        /// and the hover.
        /// </summary>
        private float _dt;

        private float _stayTime;

        private float _distance;

        private float _timeFlyingToNextPoint;

        private void Start()
        {
            DragonflyArea[] areas = FindObjectsOfType<DragonflyArea>();
            _rect = new BoxCollider2D[areas.Length];
            for (int i = 0; i < areas.Length; i++)
            {
                _rect[i] = areas[i].GetComponent<BoxCollider2D>();
            }

            NextPoint();
        }

        private void Update()
        {
            if (Main.Instance != null)
            {
                if (!Main.Instance.IsGame)
                {
                    return;
                }
            }

            _dt += Time.deltaTime;
            if (Vector2.Distance(transform.position, _endPosition) > MagnitudeOfError)
            {
                Fly();
            }
            else
            {
                WaitingOverWaterState();
            }
        }

        private void Fly()
        {
            // Progress is _dt over flight time: 4 units at speed 8 takes 0.5 s, so at 0.25 s the
            // dragonfly is halfway.
            transform.position = Vector2.Lerp(_startPosition, _endPosition, _dt / _timeFlyingToNextPoint);
        }

        private void WaitingOverWaterState()
        {
            transform.position = new Vector2(_endPosition.x, _endPosition.y + GetPingPongOffset(PingPongOffset));
            // _dt includes the flight, so the hover lasts the stay time minus the flight time, or
            // not at all if the flight took longer.
            if (_dt >= _stayTime)
            {
                NextPoint();
            }
        }

        private void NextPoint()
        {
            _dt = 0f;
            _stayTime = Random.Range(MinStayTime, MaxStayTime);
            _startPosition = transform.position;
            _endPosition = GetRandomPosition();
            _distance = Vector2.Distance(_startPosition, _endPosition);
            // A zero distance never reaches Fly, because the arrival check already passes.
            _timeFlyingToNextPoint = _distance / _speed;
            CheckAndUpdateDrection();
        }

        private void CheckAndUpdateDrection()
        {
            // Equal x counts as left. Rightward flight uses a negative x scale and leftward a
            // positive one, keeping the magnitude.
            if (_startPosition.x < _endPosition.x)
            {
                TurnRight();
            }
            else
            {
                TurnLeft();
            }
        }

        private float GetPingPongOffset(float offset)
        {
            // Rises from 0 to the offset in 0.5 s and falls back, a one-second period with these
            // constants.
            return Mathf.PingPong(Time.time * PingpontTimeSpeed, offset);
        }

        private Vector2 GetRandomPosition()
        {
            if (_rect == null || _rect.Length == 0)
            {
                // With no areas, every target is the origin.
                return Vector2.zero;
            }

            return RectArea.GetRandomPosition(_rect[Random.Range(0, _rect.Length)]);
        }

        private void TurnLeft()
        {
            transform.localScale = new Vector3(GetAbsScaleX(), transform.localScale.y, transform.localScale.z);
        }

        private void TurnRight()
        {
            transform.localScale = new Vector3(-GetAbsScaleX(), transform.localScale.y, transform.localScale.z);
        }

        private float GetAbsScaleX()
        {
            return Mathf.Abs(transform.localScale.x);
        }
    }
}
