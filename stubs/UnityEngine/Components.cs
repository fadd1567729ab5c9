// Stand-in for the Unity engine, which can't be had here: renderers, materials, cameras, animation, sound, particles, lights and text.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object { }
    public class Texture2D : Texture { }
    public class Flare : Object { }
    public class AudioClip : Object
    {
        internal float length = 1f;
    }

    public class Material : Object
    {
        internal Dictionary<string, Color> colors = new Dictionary<string, Color>();
        internal Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        internal Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        internal Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();
        public int renderQueue = 2000;

        internal Material() { }
        internal Material(Material source)
        {
            name = source.name;
            renderQueue = source.renderQueue;
            colors = new Dictionary<string, Color>(source.colors);
            textures = new Dictionary<string, Texture>(source.textures);
            offsets = new Dictionary<string, Vector2>(source.offsets);
            scales = new Dictionary<string, Vector2>(source.scales);
        }

        public Color color
        {
            get { Color c; return colors.TryGetValue("_Color", out c) ? c : Color.white; }
            set { colors["_Color"] = value; }
        }
        public Texture mainTexture
        {
            get { Texture t; return textures.TryGetValue("_MainTex", out t) ? t : null; }
            set { textures["_MainTex"] = value; }
        }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { offsets["_MainTex"] = value; } }
        public void SetColor(string property, Color c) { colors[property] = c; }
        public void SetTexture(string property, Texture t) { textures[property] = t; }
        public void SetTextureOffset(string property, Vector2 v) { offsets[property] = v; }
        public void SetTextureScale(string property, Vector2 v) { scales[property] = v; }
        internal Vector2 GetTextureOffset(string property) { Vector2 v; return offsets.TryGetValue(property, out v) ? v : Vector2.zero; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material shared, instance;
        public Material sharedMaterial
        {
            get { if (shared == null) shared = new Material(); return shared; }
            set { shared = value; }
        }
        // The first use makes this renderer its own copy of the shared material.
        public Material material
        {
            get { if (instance == null) instance = new Material(sharedMaterial); return instance; }
            set { instance = value; }
        }
        /// <summary>
        /// Always one element, this renderer's own copy, where Unity's gives a copy of each of the
        /// renderer's materials.
        /// </summary>
        public Material[] materials { get { return new[] { material }; } }
        internal override void Cloned()
        {
            if (instance != null) shared = instance;
            instance = null;
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class GUIText : Behaviour
    {
        public string text = "";
        Material mat;
        public Material material { get { if (mat == null) mat = new Material(); return mat; } }
    }

    public class AnimationState
    {
        internal float length = 1f;
        public float speed = 1f;
        public float normalizedTime;
        public bool enabled;
        internal AnimationState Copy() { return (AnimationState)MemberwiseClone(); }
    }

    public class Animation : Behaviour
    {
        Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public AnimationState this[string clip]
        {
            get
            {
                AnimationState s;
                // A clip name never seen before makes a new state here, so no lookup gives null as
                // Unity's does for a clip the component lacks; that state's length starts at 1
                // second whatever clip is meant.
                if (!states.TryGetValue(clip, out s)) states[clip] = s = new AnimationState();
                return s;
            }
        }
        public Animation animation { get { return this; } }

        // Stops the other clips; a clip already playing goes on from where it is.
        public bool Play(string clip)
        {
            AnimationState s = this[clip];
            foreach (AnimationState other in states.Values) if (other != s) other.enabled = false;
            s.enabled = true;
            // Always true, even for a name with no clip, where Unity returns false when it cannot
            // play.
            return true;
        }

        internal override void Tick(float dt)
        {
            if (!enabled) return;
            foreach (AnimationState s in states.Values.Where(s => s.enabled))
            {
                s.normalizedTime += dt * s.speed / s.length;
                // A clip played once stops at its end and goes back to its start.
                if (s.normalizedTime >= 1f) { s.enabled = false; s.normalizedTime = 0f; }
            }
        }
        internal override void Cloned() { states = states.ToDictionary(p => p.Key, p => p.Value.Copy()); }
    }

    public class AudioListener : Behaviour { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public bool loop;
        public float maxDistance = 500f, minDistance = 1f, dopplerLevel = 1f;
        bool playing;
        float time, level = 1f;
        // The engine keeps a volume within 0..1.
        public float volume { get { return level; } set { level = Mathf.Clamp01(value); } }
        public void Play() { playing = clip != null; time = 0; }
        public bool isPlaying { get { return playing; } }

        internal override void Tick(float dt)
        {
            if (!playing || !enabled) return;
            // Time runs at dt whatever the pitch, while Unity plays a clip faster at a higher
            // pitch, so a clip ends here after its length in seconds.
            time += dt;
            if (time >= clip.length)
            {
                if (loop) time -= clip.length;
                else { playing = false; time = 0; }
            }
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
    }

    public class LensFlare : Behaviour
    {
        public float brightness = 1f;
        public Color color = Color.white;
        public Flare flare;
    }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position, velocity;
            public Color color;
            public float size;
        }

        public bool enableEmission = true, loop = true;
        public float startSpeed = 5f, startSize = 1f;
        public Color startColor = Color.white;
        internal float duration = 1f;
        bool playing = true;
        float playTime, toEmit;
        List<float> ages = new List<float>();
        internal Particle[] particles = new Particle[0];

        public int particleCount { get { return ages.Count; } }
        public bool IsAlive() { return playing || ages.Count > 0; }
        public void Play() { if (!playing) { playing = true; playTime = 0; } }
        public void Stop() { playing = false; }
        /// <summary>
        /// Only stores the copies; particleCount and emission still follow the ages list, whereas
        /// Unity's SetParticles replaces the live particles.
        /// </summary>
        public void SetParticles(Particle[] p, int size) { particles = p.Take(size).ToArray(); }

        // Ten particles a second that live one second each.
        internal override void Tick(float dt)
        {
            for (int i = 0; i < ages.Count; i++) ages[i] += dt;
            ages.RemoveAll(a => a >= 1f);
            if (!playing) return;
            playTime += dt;
            if (enableEmission)
                for (toEmit += 10f * dt; toEmit >= 1f; toEmit--) ages.Add(0f);
            if (!loop && playTime >= duration) playing = false;
        }
        internal override void Cloned() { ages = new List<float>(); }
    }

    public class Camera : Behaviour
    {
        internal float fieldOfView = 60f;

        public static Camera main
        {
            get
            {
                return Engine.scene.Where(g => !g.destroyed && g.activeInHierarchy && g.tag == "MainCamera")
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }
        public static Camera mainCamera { get { return main; } }

        float TanHalf { get { return (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2); } }
        float Aspect { get { return (float)Screen.width / Screen.height; } }

        public Ray ScreenPointToRay(Vector3 p)
        {
            float nx = p.x / Screen.width * 2 - 1, ny = p.y / Screen.height * 2 - 1;
            Vector3 dir = new Vector3(nx * TanHalf * Aspect, ny * TanHalf, 1);
            return new Ray(transform.position, transform.rotation * dir);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float nx = l.x / (l.z * TanHalf * Aspect), ny = l.y / (l.z * TanHalf);
            return new Vector3((nx + 1) / 2 * Screen.width, (ny + 1) / 2 * Screen.height, l.z);
        }
    }

    // Editor drawing: there is no editor here, so nothing is drawn.
    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
