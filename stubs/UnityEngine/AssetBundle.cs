// Stand-in for Unity's UnityEngine.AssetBundle (engine not available here): one file a bundle under StreamingAssets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    /// A bundle holds one asset, read from a text file:
    /// a folder's manifest (path ".../name/name" naming a folder, not a file) lists the files under it;
    /// a sheet ("*.asset.bundle": the ScriptableObject type's short name on the first line, then JSON);
    /// a view (any other file, see ViewLoader) becomes a GameObject tree that is not in the scene.
    public sealed class AssetBundle : Object
    {
        /// <summary>
        /// Bundles are keyed by full path and leave this table only through ForgetAll. Loading the
        /// same path again therefore fails until the engine resets. Unity instead frees a bundle
        /// with AssetBundle.Unload, which this stub does not have.
        /// </summary>
        private static readonly Dictionary<string, AssetBundle> s_Loaded = new Dictionary<string, AssetBundle>(StringComparer.Ordinal);

        private readonly string m_Path;
        private readonly Object m_Asset;

        private AssetBundle(string path, Object asset)
        {
            m_Path = path;
            m_Asset = asset;
            name = Path.GetFileName(path);
        }

        public static AssetBundle LoadFromFile(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            string full = Path.GetFullPath(path);
            if (s_Loaded.ContainsKey(full))
            {
                Debug.LogError("The AssetBundle '" + path + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            Object asset;
            try
            {
                asset = ReadAsset(full);
            }
            catch (Exception e)
            {
                Debug.LogError("Unable to read AssetBundle '" + path + "': " + e.Message);
                return null;
            }
            if (asset == null)
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            var bundle = new AssetBundle(full, asset);
            s_Loaded[full] = bundle;
            return bundle;
        }

        /// <summary>
        /// Unity reads a binary archive, but here the bundle is parsed from plain text. A path that
        /// is neither a file nor a folder manifest gives null, which LoadFromFile reports as an
        /// archive it could not open.
        /// </summary>
        private static Object ReadAsset(string full)
        {
            if (File.Exists(full))
            {
                string text = File.ReadAllText(full);
                string fileName = Path.GetFileName(full);
                if (fileName.EndsWith(".asset.bundle", StringComparison.OrdinalIgnoreCase))
                    return ReadSheet(text, fileName.Substring(0, fileName.IndexOf('.')), full);
                return ViewLoader.LoadView(text);
            }
            string folder = Path.GetDirectoryName(full);
            if (folder != null && Directory.Exists(folder) && Path.GetFileName(folder) == Path.GetFileName(full))
            {
                // Every file under the folder counts as a bundle, subfolders included, whereas
                // Unity's manifest lists only the bundles recorded when they were built.
                string[] files = Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
                    .Select(f => Path.GetRelativePath(folder, f).Replace('\\', '/'))
                    .OrderBy(f => f, StringComparer.Ordinal)
                    .ToArray();
                return new AssetBundleManifest(files);
            }
            return null;
        }

        private static Object ReadSheet(string text, string assetName, string path)
        {
            int nl = text.IndexOf('\n');
            string typeName = (nl < 0 ? text : text.Substring(0, nl)).Trim();
            string json = nl < 0 ? "" : text.Substring(nl + 1);
            Type type = TypeFinder.Find(typeName, typeof(ScriptableObject));
            if (type == null)
                throw new InvalidDataException("no ScriptableObject type named '" + typeName + "'");
            ScriptableObject sheet = ScriptableObject.CreateInstance(type);
            JsonUtility.FromJsonOverwrite(json, sheet);
            sheet.name = assetName;
            return sheet;
        }

        public Object[] LoadAllAssets() { return new[] { m_Asset }; }

        /// The bundle's asset if it is a T (a bundle holds a single asset, so the name is not checked).
        public T LoadAsset<T>(string name) where T : Object
        {
            // Unity instead looks the asset up by name and returns null when no asset has that
            // name.
            return m_Asset as T;
        }

        /// <summary>
        /// The name is ignored here too, so any name returns the single asset.
        /// </summary>
        public Object LoadAsset(string name) { return m_Asset; }

        /// <summary>
        /// Only the type is checked: a null type returns the asset.
        /// </summary>
        public Object LoadAsset(string name, Type type)
        {
            return type == null || type.IsInstanceOfType(m_Asset) ? m_Asset : null;
        }

        /// Engine-internal (Engine.Reset): forgets every loaded bundle.
        internal static void ForgetAll() { s_Loaded.Clear(); }
    }
}

namespace UnityEngine
{
    /// Engine-internal (not Unity API): builds a GameObject tree from a view text, the stand-in
    /// for a prefab. One node a line, children indented two spaces under their parent:
    /// `Name: Component Component key=value key="value with spaces"` ('#' starts a comment line).
    /// Components are short type names of Component subclasses in any loaded assembly;
    /// RectTransform makes the node's transform a RectTransform. A key=value sets a public field
    /// or property of the latest component on the line that has it (else the transform); `active=false`
    /// (when no component has a member "active") makes the node inactive. Values: string, numbers,
    /// bool, enum names, Vector2/Vector3 "x,y[,z]", Color "r,g,b[,a]" or "#RRGGBB[AA]", Sprite (a
    /// blank sprite of that name), arrays and List<T> of these split by ',' (by ';' for vectors and
    /// colours). Inside quotes, \" \\ and \n are escapes. "@Name" refers to the view's node of that
    /// name: a GameObject member gets the node, a component member the node's component of its type.
    /// The tree is not in the scene: it is an asset, like a prefab loaded from a bundle.
    public static class ViewLoader
    {
        private static List<Action<GameObject>> s_References = new List<Action<GameObject>>();

        public static GameObject LoadView(string text)
        {
            s_References.Clear();
            GameObject root = null;
            var stack = new List<GameObject>();
            string[] lines = (text ?? "").Replace("\r\n", "\n").Split('\n');
            for (int n = 0; n < lines.Length; n++)
            {
                string line = lines[n].Replace("\t", "  ");
                string trimmed = line.Trim();
                if (trimmed.Length == 0 || trimmed.StartsWith("#", StringComparison.Ordinal)) continue;
                int indent = 0;
                while (indent < line.Length && line[indent] == ' ') indent++;
                int depth = indent / 2;
                int colon = trimmed.IndexOf(':');
                string nodeName = (colon < 0 ? trimmed : trimmed.Substring(0, colon)).Trim();
                string rest = colon < 0 ? "" : trimmed.Substring(colon + 1);

                GameObject go = new GameObject(nodeName, false);
                if (root == null)
                {
                    if (depth != 0) Debug.LogWarning("View line " + (n + 1) + ": the first node is indented.");
                    root = go;
                    depth = 0;
                }
                else
                {
                    if (depth == 0)
                    {
                        Debug.LogError("View line " + (n + 1) + ": a second root node '" + nodeName + "'; it is put under the first.");
                        depth = 1;
                    }
                    if (depth > stack.Count)
                    {
                        Debug.LogError("View line " + (n + 1) + ": indented more than one level under its parent.");
                        depth = stack.Count;
                    }
                    go.transform.AttachTo(stack[depth - 1].transform);
                }
                while (stack.Count > depth) stack.RemoveAt(stack.Count - 1);
                stack.Add(go);
                ApplyLine(go, rest, n + 1);
            }
            foreach (Action<GameObject> resolve in s_References) resolve(root);
            s_References.Clear();
            return root;
        }

        private static void ApplyLine(GameObject go, string rest, int lineNo)
        {
            var listed = new List<Component>();
            foreach (string token in Tokenize(rest, lineNo))
            {
                int eq = token.IndexOf('=');
                if (eq <= 0)
                {
                    Type type = TypeFinder.Find(token, typeof(Component));
                    if (type == null)
                    {
                        Debug.LogError("View line " + lineNo + ": unknown component '" + token + "'.");
                        continue;
                    }
                    Component c = type == typeof(Transform) ? go.transform : go.AddComponent(type);
                    if (c != null) listed.Add(c);
                    continue;
                }
                string key = token.Substring(0, eq);
                string value = token.Substring(eq + 1);
                if (!SetMember(go, listed, key, value, lineNo))
                    Debug.LogError("View line " + lineNo + ": no component of '" + go.name + "' has a member '" + key + "'.");
            }
        }

        private static bool SetMember(GameObject go, List<Component> listed, string key, string value, int lineNo)
        {
            var candidates = new List<object>();
            for (int i = listed.Count - 1; i >= 0; i--) candidates.Add(listed[i]);
            candidates.Add(go.transform);
            foreach (object target in candidates)
            {
                Type t = target.GetType();
                FieldInfo f = t.GetField(key, BindingFlags.Instance | BindingFlags.Public);
                PropertyInfo p = f == null ? t.GetProperty(key, BindingFlags.Instance | BindingFlags.Public) : null;
                if (f == null && (p == null || !p.CanWrite || p.GetIndexParameters().Length != 0)) continue;
                Type memberType = f != null ? f.FieldType : p.PropertyType;
                if (value.StartsWith("@", StringComparison.Ordinal) && typeof(Object).IsAssignableFrom(memberType))
                {
                    s_References.Add(root =>
                    {
                        Transform node = FindNode(root.transform, value.Substring(1));
                        object reference = node == null ? null : memberType == typeof(GameObject) ? node.gameObject : (object)node.GetComponent(memberType);
                        if (reference == null) Debug.LogError("View line " + lineNo + ": no node '" + value + "' for '" + key + "'.");
                        else if (f != null) f.SetValue(target, reference);
                        else p.SetValue(target, reference);
                    });
                    return true;
                }
                object converted;
                try
                {
                    converted = ConvertValue(value, memberType);
                }
                catch (Exception e)
                {
                    Debug.LogError("View line " + lineNo + ": cannot read '" + value + "' as " + memberType.Name + " for '" + key + "': " + e.Message);
                    return true;
                }
                if (f != null) f.SetValue(target, converted);
                else p.SetValue(target, converted);
                return true;
            }
            if (key == "active")
            {
                go.m_ActiveSelf = bool.Parse(value);
                return true;
            }
            return false;
        }

        private static Transform FindNode(Transform t, string name)
        {
            if (t.name == name) return t;
            for (int i = 0; i < t.childCount; i++)
            {
                Transform found = FindNode(t.GetChild(i), name);
                if (found != null) return found;
            }
            return null;
        }

        private static List<string> Tokenize(string s, int lineNo)
        {
            var tokens = new List<string>();
            var sb = new StringBuilder();
            bool inQuotes = false, hasToken = false;
            for (int i = 0; i < s.Length; i++)
            {
                char ch = s[i];
                if (inQuotes)
                {
                    if (ch == '\\' && i + 1 < s.Length)
                    {
                        char next = s[++i];
                        sb.Append(next == 'n' ? '\n' : next);
                    }
                    else if (ch == '"') inQuotes = false;
                    else sb.Append(ch);
                }
                else if (ch == '"') { inQuotes = true; hasToken = true; }
                else if (char.IsWhiteSpace(ch))
                {
                    if (hasToken) { tokens.Add(sb.ToString()); sb.Clear(); hasToken = false; }
                }
                else { sb.Append(ch); hasToken = true; }
            }
            if (inQuotes) Debug.LogError("View line " + lineNo + ": unclosed quote.");
            if (hasToken) tokens.Add(sb.ToString());
            return tokens;
        }

        /// Converts a view value to the member's type.
        public static object ConvertValue(string s, Type type)
        {
            if (type == typeof(string)) return s;
            if (type.IsEnum) return Enum.Parse(type, s.Trim(), true);
            if (type == typeof(bool)) return bool.Parse(s.Trim());
            if (type == typeof(Vector2))
            {
                float[] v = Floats(s, 2, 2);
                return new Vector2(v[0], v[1]);
            }
            if (type == typeof(Vector3))
            {
                float[] v = Floats(s, 2, 3);
                return new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0f);
            }
            if (type == typeof(Color)) return ParseColor(s);
            if (type == typeof(Color32)) return (Color32)ParseColor(s);
            if (type == typeof(Sprite)) return s.Length == 0 ? null : Sprite.Blank(s.Trim());
            if (type.IsPrimitive || type == typeof(decimal))
                return System.Convert.ChangeType(s.Trim(), type, CultureInfo.InvariantCulture);
            bool isList = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
            if (type.IsArray || isList)
            {
                Type elem = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                char sep = elem == typeof(Vector2) || elem == typeof(Vector3) || elem == typeof(Color) || elem == typeof(Color32) ? ';' : ',';
                string[] parts = s.Length == 0 ? new string[0] : s.Split(sep);
                if (type.IsArray)
                {
                    Array arr = Array.CreateInstance(elem, parts.Length);
                    for (int i = 0; i < parts.Length; i++) arr.SetValue(ConvertValue(parts[i], elem), i);
                    return arr;
                }
                var list = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (string part in parts) list.Add(ConvertValue(part, elem));
                return list;
            }
            throw new NotSupportedException("values of type " + type.Name + " cannot be written in a view");
        }

        private static float[] Floats(string s, int min, int max)
        {
            string[] parts = s.Split(',');
            if (parts.Length < min || parts.Length > max) throw new FormatException("expected " + min + (max > min ? " to " + max : "") + " numbers");
            var result = new float[parts.Length];
            for (int i = 0; i < parts.Length; i++) result[i] = float.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
            return result;
        }

        private static Color ParseColor(string s)
        {
            s = s.Trim();
            if (s.StartsWith("#", StringComparison.Ordinal))
            {
                string hex = s.Substring(1);
                if (hex.Length != 6 && hex.Length != 8) throw new FormatException("expected #RRGGBB or #RRGGBBAA");
                byte Part(int i) => byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                return new Color32(Part(0), Part(1), Part(2), hex.Length == 8 ? Part(3) : (byte)255);
            }
            float[] v = Floats(s, 3, 4);
            return new Color(v[0], v[1], v[2], v.Length > 3 ? v[3] : 1f);
        }
    }
}
