// Stand-in for the Unity engine (not the engine): animators, particles, lights, materials, sprites
// and UI keep what they are told, for the screen and the tests to read; attributes so scripts compile.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine
{
    public class Animator : Component
    {
        public readonly HashSet<int> triggers = new HashSet<int>();
        public readonly Dictionary<int, int> integers = new Dictionary<int, int>();

        /// <summary>
        /// string.GetHashCode can differ between runs of a .NET process, while Unity's StringToHash
        /// gives the same id for a name on every run.
        /// </summary>
        public static int StringToHash(string name) => name.GetHashCode();
        public void SetTrigger(int id) => triggers.Add(id);
        public void ResetTrigger(int id) => triggers.Remove(id);
        public void SetInteger(int id, int value) => integers[id] = value;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Light : Component
    {
        public float intensity = 1;
    }

    public class Material : Object
    {
        readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        public void SetFloat(int nameID, float value) => floats[nameID] = value;
        public float GetFloat(int nameID) => floats.GetValueOrDefault(nameID);
    }

    public static class Shader
    {
        public static int PropertyToID(string name) => name.GetHashCode();
    }

    public static class RenderSettings
    {
        public static Material skybox { get; set; }
    }

    public class Sprite : Object { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class InspectorNameAttribute : Attribute
    {
        public InspectorNameAttribute(string displayName) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string fileName { get; set; }
        public string menuName { get; set; }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Slider : Component
    {
        public float value;
    }
}

namespace TMPro
{
    public class TMP_Text : Component
    {
        public string text;
    }

    public class TextMeshProUGUI : TMP_Text { }
}
