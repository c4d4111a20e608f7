// Plain stand-in for Unity's engine (UnityEngine): the asset types Shader, Material, Texture,
// Texture2D, AudioClip and AssetBundle. Unity's binary bundles are replaced by a small text
// format (see BundleText below); the assets in it are blank placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine
{
    public class Shader : Object
    {
        internal static readonly List<Shader> loaded = new List<Shader>();

        /// <summary>The first shader of that name loaded from a bundle, or null.</summary>
        public static Shader Find(string name)
        {
            foreach (Shader s in loaded)
                if (!s._destroyed && s.name == name) return s;
            return null;
        }
    }

    public class Material : Object
    {
        private Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();

        public Material(Shader shader) { this.shader = shader; }

        public Shader shader { get; set; }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public void SetTexture(string propertyName, Texture texture) { _textures[propertyName] = texture; }

        public Texture GetTexture(string propertyName)
        {
            Texture t;
            return _textures.TryGetValue(propertyName, out t) ? t : null;
        }

        internal override Object CloneAsset()
        {
            Material copy = (Material)base.CloneAsset();
            copy._textures = new Dictionary<string, Texture>(_textures);
            return copy;
        }
    }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public class AudioClip : Object { }

    public class AssetBundle : Object
    {
        public Object mainAsset { get; internal set; }

        /// <summary>Reads a bundle in the text format (see BundleText); throws FormatException
        /// naming the line when the text is not in it.</summary>
        public static AssetBundle FromText(string text) { return BundleText.Parse(text); }
    }

    /// <summary>
    /// The text format of a .bundle file. '#' lines and blank lines are skipped.
    /// A placeholder asset is one line "Type name [key=value ...]" (Shader, Texture2D, AudioClip,
    /// UIFont, ...): the keys set public fields or properties of the asset; a Component type
    /// (UIFont) is made on a prefab GameObject of that name and the component is the asset.
    /// A view is one object a line, two spaces of indent per depth, the first line the root:
    ///   [!]Name[ : Type Type ...][ @field ...][ Type.member=value ...]
    /// '!' = starts inactive; Types = components added in order (global namespace first, then
    /// UnityEngine); @field binds this object to the public field `field` of the closest component
    /// (this object first, then its ancestors) that declares it: a GameObject field gets the
    /// object, a component field this object's component of that type, an array or List field one
    /// more element; Type.member=value sets a public string/int/float/bool (or enum) field or
    /// property of this object's component. "\s" in a name or value stands for a space.
    /// The objects read are prefabs: outside the scene until Instantiate copies them in.
    /// </summary>
    internal static class BundleText
    {
        private static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static AssetBundle Parse(string text)
        {
            var bundle = new AssetBundle();
            var path = new List<GameObject>();   // the current object and its ancestors, by depth
            string[] lines = (text ?? "").Replace("\r", "").Split('\n');
            for (int n = 0; n < lines.Length; n++)
            {
                string line = lines[n].TrimEnd();
                string trimmed = line.TrimStart(' ');
                if (trimmed.Length == 0 || trimmed.StartsWith("#")) continue;
                string[] tokens = trimmed.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                int indent = line.Length - trimmed.Length;
                if (path.Count == 0 && bundle.mainAsset == null && indent == 0 && IsAsset(tokens))
                {
                    bundle.mainAsset = MakeAsset(tokens, n + 1);
                    continue;
                }
                if (bundle.mainAsset != null && path.Count == 0) Fail(n + 1, "a bundle holds one asset or one view");
                if (indent % 2 != 0) Fail(n + 1, "indent by two spaces per depth");
                int depth = indent / 2;
                if (path.Count == 0 ? depth != 0 : depth < 1 || depth > path.Count) Fail(n + 1, "wrong depth (one root, each child one level below its parent)");
                GameObject go = ReadObject(tokens, depth == 0 ? null : path[depth - 1], n + 1);
                path.RemoveRange(depth, path.Count - depth);
                path.Add(go);
                if (depth == 0) bundle.mainAsset = go;
            }
            return bundle;
        }

        private static bool IsAsset(string[] tokens)
        {
            if (tokens.Length < 2 || tokens[0].EndsWith(":") || tokens[1] == ":" || tokens[1].StartsWith("@") || tokens[1].Contains("=")) return false;
            Type t = ResolveType(tokens[0]);
            return t != null && typeof(Object).IsAssignableFrom(t) && t != typeof(GameObject);
        }

        private static Object MakeAsset(string[] tokens, int line)
        {
            Type type = ResolveType(tokens[0]);
            string name = tokens[1].Replace("\\s", " ");
            Object asset;
            if (typeof(Component).IsAssignableFrom(type))
                asset = new GameObject(name, false).AddComponent(type);
            else
            {
                asset = (Object)Activator.CreateInstance(type, true);
                asset.name = name;
            }
            for (int i = 2; i < tokens.Length; i++)
            {
                int eq = tokens[i].IndexOf('=');
                if (eq <= 0) Fail(line, "expected key=value, got " + tokens[i]);
                SetMember(asset, tokens[i].Substring(0, eq), tokens[i].Substring(eq + 1), line);
            }
            Shader shader = asset as Shader;
            if (shader != null) Shader.loaded.Add(shader);
            return asset;
        }

        private static GameObject ReadObject(string[] tokens, GameObject parent, int line)
        {
            string name = tokens[0];
            bool inactive = name.StartsWith("!");
            if (inactive) name = name.Substring(1);
            bool typesFollow = name.EndsWith(":");
            if (typesFollow) name = name.Substring(0, name.Length - 1);
            GameObject go = new GameObject(name.Replace("\\s", " "), false);
            go._activeSelf = !inactive;
            if (parent != null)
            {
                go.transform._parent = parent.transform;
                parent.transform._children.Add(go.transform);
            }
            var bindings = new List<string>();
            var sets = new List<string>();
            for (int i = 1; i < tokens.Length; i++)
            {
                string t = tokens[i];
                if (t == ":") typesFollow = true;
                else if (t.StartsWith("@")) bindings.Add(t.Substring(1));
                else if (t.Contains("=")) sets.Add(t);
                else if (!typesFollow) Fail(line, "unexpected '" + t + "' (component types follow ' : ')");
                else if (t != "Transform")
                {
                    Type type = ResolveType(t);
                    if (type == null || !typeof(Component).IsAssignableFrom(type)) Fail(line, "unknown component type " + t);
                    go.AddComponent(type);
                }
            }
            foreach (string s in sets)
            {
                int eq = s.IndexOf('=');
                int dot = s.LastIndexOf('.', eq);
                if (dot <= 0) Fail(line, "expected Type.member=value, got " + s);
                Type type = ResolveType(s.Substring(0, dot));
                Component c = type == null ? null : go.GetComponent(type);
                if (c == null) Fail(line, "no component " + s.Substring(0, dot) + " on " + go.name);
                SetMember(c, s.Substring(dot + 1, eq - dot - 1), s.Substring(eq + 1), line);
            }
            foreach (string field in bindings) Bind(go, field, line);
            return go;
        }

        private static void Bind(GameObject go, string field, int line)
        {
            for (Transform t = go.transform; (object)t != null; t = t._parent)
            {
                foreach (Component c in t._go._components)
                {
                    FieldInfo f = c.GetType().GetField(field, BindingFlags.Public | BindingFlags.Instance);
                    if (f == null) continue;
                    Type ft = f.FieldType;
                    if (ft.IsArray)
                    {
                        Array old = (Array)f.GetValue(c);
                        int count = old == null ? 0 : old.Length;
                        Array grown = Array.CreateInstance(ft.GetElementType(), count + 1);
                        if (old != null) Array.Copy(old, grown, count);
                        grown.SetValue(Target(go, ft.GetElementType(), field, line), count);
                        f.SetValue(c, grown);
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        IList list = (IList)f.GetValue(c);
                        if (list == null) f.SetValue(c, list = (IList)Activator.CreateInstance(ft));
                        list.Add(Target(go, ft.GetGenericArguments()[0], field, line));
                    }
                    else f.SetValue(c, Target(go, ft, field, line));
                    return;
                }
            }
            Fail(line, "no component on " + go.name + " or its ancestors declares a public field " + field);
        }

        private static Object Target(GameObject go, Type type, string field, int line)
        {
            if (type == typeof(GameObject)) return go;
            Component c = typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
            if (c == null) Fail(line, "@" + field + ": " + go.name + " has no " + type.Name);
            return c;
        }

        private static void SetMember(object target, string member, string text, int line)
        {
            string value = text.Replace("\\s", " ");
            Type type = target.GetType();
            FieldInfo f = type.GetField(member, BindingFlags.Public | BindingFlags.Instance);
            PropertyInfo p = f != null ? null : type.GetProperty(member, BindingFlags.Public | BindingFlags.Instance);
            Type memberType = f != null ? f.FieldType : p != null && p.CanWrite ? p.PropertyType : null;
            if (memberType == null) Fail(line, type.Name + " has no public settable " + member);
            object converted = null;
            try
            {
                converted = memberType.IsEnum ? Enum.Parse(memberType, value, true)
                    : Convert.ChangeType(value, memberType, CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException || e is OverflowException)
            {
                Fail(line, "can't set " + type.Name + "." + member + " to '" + value + "'");
            }
            if (f != null) f.SetValue(target, converted);
            else p.SetValue(target, converted);
        }

        /// <summary>A type by name: global namespace first, then UnityEngine, over all loaded
        /// assemblies.</summary>
        internal static Type ResolveType(string name)
        {
            Type found;
            if (types.TryGetValue(name, out found)) return found;
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (string full in new[] { name, "UnityEngine." + name })
                foreach (Assembly a in assemblies)
                {
                    found = a.GetType(full, false);
                    if (found != null) return types[name] = found;
                }
            return null;
        }

        private static void Fail(int line, string message)
        {
            throw new FormatException("bundle line " + line + ": " + message);
        }
    }
}
