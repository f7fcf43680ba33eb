// Stand-in for the engine's orthographic Camera (looking along +z, no rotation) and Screen size.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => Engine.screenWidth;
        public static int height => Engine.screenHeight;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Rect rect = new Rect(0, 0, 1, 1);

        // World units per screen pixel.
        float UnitsPerPixel => orthographicSize / (Screen.height / 2f);

        /// <summary>
        /// Ignores rect and camera rotation here; Unity maps through the camera's pixel rect and
        /// full transform.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float k = UnitsPerPixel;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * k, c.y + (p.y - Screen.height / 2f) * k, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            float k = UnitsPerPixel;
            return new Vector3((p.x - c.x) / k + Screen.width / 2f, (p.y - c.y) / k + Screen.height / 2f, p.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 w = ScreenToWorldPoint(new Vector3(p.x, p.y, 0));
            return new Ray(w, Vector3.forward);
        }
    }
}
