// Stand-in for UnityEngine's camera and rendering components: real projections, nothing is rendered.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1 }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f, farClipPlane = 1000f;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public int cullingMask = -1;
        public float aspect => (float)Screen.width / Screen.height;

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.list)
                    if (go.tag == "MainCamera" && go.activeInHierarchy)
                        foreach (Component c in go.components)
                            if (c is Camera cam && cam.enabled) return cam;
                return null;
            }
        }

        // Half extents of the view at distance 1 (perspective) or in world units (orthographic).
        Vector2 HalfSize()
        {
            float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Math.PI / 360.0);
            return new Vector2(h * aspect, h);
        }

        // x, y in 0..1 from the bottom left, z = distance along the camera's forward axis.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Quaternion q = transform.rotation;
            Vector3 d = position - transform.position;
            float x = Vector3.Dot(d, q * Vector3.right), y = Vector3.Dot(d, q * Vector3.up), z = Vector3.Dot(d, q * Vector3.forward);
            Vector2 half = HalfSize();
            float scale = orthographic ? 1f : z;
            return new Vector3(0.5f + x / (2f * half.x * scale), 0.5f + y / (2f * half.y * scale), z);
        }

        // Pixels from the bottom left, z = distance along the camera's forward axis.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }

        // The ray starts on the near clip plane.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Quaternion q = transform.rotation;
            Vector2 half = HalfSize();
            float nx = (2f * position.x / Screen.width - 1f) * half.x, ny = (2f * position.y / Screen.height - 1f) * half.y;
            if (orthographic)
                return new Ray(transform.position + q * new Vector3(nx, ny, nearClipPlane), q * Vector3.forward);
            Vector3 dir = q * new Vector3(nx, ny, 1f);
            return new Ray(transform.position + dir * nearClipPlane, dir);
        }

        /// <summary>
        /// Renders nothing into the cubemap yet reports success; Unity renders the scene into its
        /// six faces.
        /// </summary>
        public bool RenderToCubemap(Cubemap cubemap) => true;
    }

    public class Skybox : Behaviour
    {
        public Material material;
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> properties = new Dictionary<string, object>();
        public void SetFloat(string name, float value) => properties[name] = value;
        public void SetTexture(string name, Texture value) => properties[name] = value;
        /// <summary>
        /// True only for names set earlier by SetFloat or SetTexture; Unity's HasProperty asks the
        /// material's shader instead.
        /// </summary>
        public bool HasProperty(string name) => properties.ContainsKey(name);
    }

    public class Renderer : Component
    {
        public Material[] materials { get; set; } = { new Material() };
    }

    public class GUIText : Behaviour
    {
        public string text = "";
    }

    public static class LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }, { "Dynamic", 8 }
        };
        /// <summary>
        /// Layer names come from this fixed table, so any other name gives -1; Unity takes them
        /// from the project's layer settings.
        /// </summary>
        public static int NameToLayer(string layerName) => layerName != null && layers.TryGetValue(layerName, out int l) ? l : -1;
    }
}
