// Stand-in of the Unity engine, written from the game's scripts and the host: vectors, the camera and raycasts.
using System;

namespace UnityEngine
{
    public struct Vector2Int
    {
        public int x;
        public int y;

        public Vector2Int(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2Int up => new Vector2Int(0, 1);
        public static Vector2Int down => new Vector2Int(0, -1);
        public static Vector2Int left => new Vector2Int(-1, 0);
        public static Vector2Int right => new Vector2Int(1, 0);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        /// <summary>
        /// Any index other than 0 or 1 gives z here, whereas Unity throws for an index outside 0 to
        /// 2.
        /// </summary>
        public float this[int index] => index == 0 ? x : index == 1 ? y : z;

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public struct Quaternion
    {
        public static Quaternion identity => default;
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public static class Physics
    {
        /// <summary>
        /// The nearest box collider that the ray meets within maxDistance, on the layers of the mask.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            // Only box colliders count here, as axis-aligned boxes of the given size centred on
            // transform.position, with rotation, scale and center ignored; Unity tests every
            // collider type.
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                if ((layerMask & 1 << box.gameObject.layer) == 0)
                {
                    continue;
                }
                Vector3 center = box.transform.position;
                // Because near starts at 0, a ray that starts inside a box hits it at the ray's
                // origin, whereas Unity skips colliders that contain the ray's origin.
                float near = 0;
                float far = maxDistance;
                for (int axis = 0; axis < 3 && near <= far; axis++)
                {
                    float offset = ray.origin[axis] - center[axis];
                    float half = box.size[axis] / 2;
                    float direction = ray.direction[axis];
                    if (direction == 0)
                    {
                        far = Math.Abs(offset) <= half ? far : -1;
                        continue;
                    }
                    float enter = (-half - offset) / direction;
                    float exit = (half - offset) / direction;
                    near = Math.Max(near, Math.Min(enter, exit));
                    far = Math.Min(far, Math.Max(enter, exit));
                }
                if (near <= far)
                {
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * near, collider = box };
                    maxDistance = near;
                }
            }
            return hitInfo.collider != null;
        }
    }

    /// <summary>
    /// An orthographic camera looking along +z at a screen of Width by Height pixels.
    /// </summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// The screen size is fixed here, whereas Unity uses the camera's actual pixel size.
        /// </summary>
        private const float Width = 800;
        private const float Height = 600;
        private const float PixelsPerUnit = 60;
        public float nearClipPlane = 0.3f;

        public Ray ScreenPointToRay(Vector3 pos)
        {
            Vector3 eye = transform.position;
            var origin = new Vector3(eye.x + (pos.x - Width / 2) / PixelsPerUnit, eye.y + (pos.y - Height / 2) / PixelsPerUnit, eye.z + nearClipPlane);
            return new Ray(origin, new Vector3(0, 0, 1));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3((position.x - eye.x) * PixelsPerUnit + Width / 2, (position.y - eye.y) * PixelsPerUnit + Height / 2, position.z - eye.z);
        }
    }
}
