// Stand-in for Unity's Camera: an orthographic view over the Screen size; nothing is drawn.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (var camera in FindObjectsOfType<Camera>())
                {
                    if (camera.isActiveAndEnabled && camera.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>Screen pixels to world units: the screen's height spans 2 * orthographicSize around the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float unit = 2f * orthographicSize / Screen.height;
            Vector3 center = transform.position;
            return new Vector3(center.x + (position.x - Screen.width / 2f) * unit, center.y + (position.y - Screen.height / 2f) * unit, center.z + position.z);
        }
    }
}
