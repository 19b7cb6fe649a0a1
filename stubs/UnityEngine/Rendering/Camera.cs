// Stand-in for UnityEngine.Camera: real projection math (perspective and orthographic), Camera.main; it renders nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        float aspectField;
        bool aspectSet;
        Matrix4x4 projectionField;
        bool projectionSet;

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.192156866f, 0.3019608f, 0.4745098f, 0.0196078438f);
        public RenderTexture targetTexture { get; set; }

        /// <summary>The normalized viewport rectangle, (0, 0, 1, 1) by default.</summary>
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        /// <summary>The viewport in pixels of the target texture, or of the screen (Screen.width x Screen.height).</summary>
        public Rect pixelRect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                Rect r = rect;
                float xMin = Mathf.Clamp01(r.xMin), yMin = Mathf.Clamp01(r.yMin);
                float xMax = Mathf.Clamp01(r.xMax), yMax = Mathf.Clamp01(r.yMax);
                return new Rect(xMin * w, yMin * h, Mathf.Max(0f, xMax - xMin) * w, Mathf.Max(0f, yMax - yMin) * h);
            }
            set
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                if (w <= 0f || h <= 0f) return;
                rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
            }
        }

        /// <summary>Width over height of pixelRect, until set; ResetAspect goes back to that.</summary>
        public float aspect
        {
            get
            {
                if (aspectSet) return aspectField;
                Rect r = pixelRect;
                return r.height > 0f ? r.width / r.height : 1f;
            }
            set
            {
                aspectField = value;
                aspectSet = true;
            }
        }

        public void ResetAspect() { aspectSet = false; }

        /// <summary>Unity's view matrix: right-handed, the camera looks down -Z in view space; the transform's scale is ignored.</summary>
        public Matrix4x4 worldToCameraMatrix
        {
            get { return Matrix4x4.TRS(transform.position, transform.rotation, new Vector3(1f, 1f, -1f)).inverse; }
        }

        public Matrix4x4 cameraToWorldMatrix { get { return worldToCameraMatrix.inverse; } }

        /// <summary>OpenGL-style projection built from fieldOfView or orthographicSize, aspect and the clip planes, until set.</summary>
        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (projectionSet) return projectionField;
                if (orthographic)
                {
                    float h = orthographicSize, w = orthographicSize * aspect;
                    return Matrix4x4.Ortho(-w, w, -h, h, nearClipPlane, farClipPlane);
                }
                return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
            }
            set
            {
                projectionField = value;
                projectionSet = true;
            }
        }

        public void ResetProjectionMatrix() { projectionSet = false; }

        // ---- point conversions (z of a screen or viewport point is the depth in world units in front of the camera) ----

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 view = worldToCameraMatrix.MultiplyPoint3x4(position);
            Vector4 clip = projectionMatrix * new Vector4(view.x, view.y, view.z, 1f);
            float w = clip.w;
            if (Mathf.Abs(w) < 1e-7f) w = w < 0f ? -1e-7f : 1e-7f;
            return new Vector3((clip.x / w + 1f) * 0.5f, (clip.y / w + 1f) * 0.5f, -view.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            // Unproject the viewport point on the near and far planes, then pick the point at the asked depth on that line.
            Matrix4x4 inverseProjection = projectionMatrix.inverse;
            float x = position.x * 2f - 1f, y = position.y * 2f - 1f;
            Vector3 a = inverseProjection.MultiplyPoint(new Vector3(x, y, -1f));
            Vector3 b = inverseProjection.MultiplyPoint(new Vector3(x, y, 1f));
            float dz = b.z - a.z;
            float t = Mathf.Abs(dz) < 1e-12f ? 0f : (-position.z - a.z) / dz;
            Vector3 view = a + (b - a) * t;
            return cameraToWorldMatrix.MultiplyPoint3x4(view);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            Rect r = pixelRect;
            float x = r.width != 0f ? (position.x - r.x) / r.width : 0f;
            float y = r.height != 0f ? (position.y - r.y) / r.height : 0f;
            return new Vector3(x, y, position.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
        }

        /// <summary>A ray from the near plane through the viewport point.</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 far = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f));
            return new Ray(near, far - near);
        }

        public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

        /// <summary>Draws nothing.</summary>
        public void Render() { }

        // ---- the scene's cameras ----

        static IEnumerable<Camera> EnabledCameras()
        {
            foreach (GameObject go in EngineHost.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    Camera cam = c as Camera;
                    if (cam != null && !cam.destroyed && cam.enabled) yield return cam;
                }
            }
        }

        /// <summary>The first enabled camera on an active object tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get { return EnabledCameras().FirstOrDefault(c => c.gameObject.CompareTag("MainCamera")); }
        }

        /// <summary>The enabled cameras on active objects, by depth.</summary>
        public static Camera[] allCameras
        {
            get { return EnabledCameras().OrderBy(c => c.depth).ToArray(); }
        }

        public static int allCamerasCount { get { return EnabledCameras().Count(); } }
    }
}
