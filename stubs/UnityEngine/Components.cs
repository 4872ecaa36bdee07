// Stand-in for the Unity engine, which is not rebuilt here: physics, rendering, sound and
// animation are not simulated, so their components keep the values that the scripts or the host
// set.
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public Vector3 centerOfMass;

        /// <summary>
        /// No physics runs, so the force moves nothing.
        /// </summary>
        public void AddForce(Vector3 force)
        {
        }
    }

    public class Collider : Component
    {
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
    }

    public struct WheelFrictionCurve
    {
        public float stiffness;
    }

    public struct WheelHit
    {
        public float forwardSlip;
        public float sidewaysSlip;
    }

    public class WheelCollider : Collider
    {
        public float rpm;
        public float motorTorque;
        public float brakeTorque;
        public float steerAngle;
        public float radius;
        public float suspensionDistance;
        public bool isGrounded;
        public WheelFrictionCurve forwardFriction;
        public WheelFrictionCurve sidewaysFriction;

        /// <summary>
        /// A grounded wheel reports a hit with no slip.
        /// </summary>
        public bool GetGroundHit(out WheelHit hit)
        {
            hit = new WheelHit();
            return isGrounded;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector2 textureCoord;
    }

    /// <summary>
    /// There are no colliders to hit, so every ray misses.
    /// </summary>
    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            return Raycast(origin, direction, out hitInfo, float.PositiveInfinity);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class MeshRenderer : Renderer
    {
        public bool castShadows = true;
        public bool receiveShadows = true;
    }

    public class Material : Object
    {
        public Texture mainTexture;
    }

    public class Texture : Object
    {
    }

    /// <summary>
    /// A blank white placeholder.
    /// </summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
        }

        public Color GetPixelBilinear(float u, float v)
        {
            return new Color(1, 1, 1);
        }
    }

    public class Mesh : Object
    {
        private Vector3[] _vertices = new Vector3[0];

        /// <summary>
        /// A copy each way, as in the engine.
        /// </summary>
        public Vector3[] vertices
        {
            get { return (Vector3[])_vertices.Clone(); }
            set { _vertices = (Vector3[])value.Clone(); }
        }

        /// <summary>
        /// The vertices of every instance, moved by its matrix.
        /// </summary>
        public void CombineMeshes(CombineInstance[] combine)
        {
            vertices = combine.SelectMany(c => c.mesh.vertices.Select(c.transform.MultiplyPoint)).ToArray();
        }

        public void RecalculateBounds()
        {
        }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public Matrix4x4 transform;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;

        public Mesh sharedMesh
        {
            get { return mesh; }
            set { mesh = value; }
        }
    }

    public class ParticleSystem : Component
    {
        public bool enableEmission = true;
        public Color startColor;
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                var found = GameObject.FindWithTag("MainCamera");
                return found == null ? null : found.GetComponent<Camera>();
            }
        }
    }

    /// <summary>
    /// Keeps the name of the state it was last told to play.
    /// </summary>
    public class Animator : Behaviour
    {
        public string state { get; private set; }

        public void Play(string stateName)
        {
            state = stateName;
        }

        public void StopPlayback()
        {
        }
    }
}
