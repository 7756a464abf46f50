// Stand-in for the Unity engine: Resources.Load from the Resources folder beside the build.
// A GameObject comes from a plain text prefab (PATH.prefab), a Sprite from a placeholder image (PATH.png).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        static Dictionary<string, string> files;
        static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>The path ignores case, as in Unity; null when there is no such resource.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            // Only GameObject and Sprite resources load; any other type, Object included, gives
            // null, whereas Unity loads an asset of whatever type matches.
            string ext = systemTypeInstance == typeof(GameObject) ? ".prefab" : systemTypeInstance == typeof(Sprite) ? ".png" : null;
            string file;
            if (ext == null || !Files().TryGetValue((path + ext).ToLowerInvariant(), out file))
                return null;
            Object asset;
            if (!loaded.TryGetValue(file, out asset))
            {
                if (ext == ".png")
                    asset = new Sprite { name = Path.GetFileNameWithoutExtension(file) };
                else
                    asset = ReadPrefab(file);
                loaded[file] = asset;
            }
            return asset;
        }

        static Dictionary<string, string> Files()
        {
            if (files == null)
            {
                files = new Dictionary<string, string>();
                string root = Path.Combine(AppContext.BaseDirectory, "Resources");
                if (Directory.Exists(root))
                    foreach (string f in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
                        files[Path.GetRelativePath(root, f).Replace('\\', '/').ToLowerInvariant()] = f;
            }
            return files;
        }

        /// <summary>
        /// One line a GameObject: its path (the first line is the root, later lines are paths below
        /// it), its settings (tag=, pos=, scale=, rot=, inactive), then " | Type field=value ..." for
        /// each component.
        /// </summary>
        static GameObject ReadPrefab(string file)
        {
            GameObject root = null;
            foreach (string raw in File.ReadAllLines(file))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                string[] parts = line.Split('|');
                string[] head = parts[0].Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                GameObject go;
                if (root == null)
                    go = root = new GameObject(head[0], true);
                else
                {
                    int slash = head[0].LastIndexOf('/');
                    Transform parent = slash < 0 ? root.transform : root.transform.Find(head[0].Substring(0, slash));
                    go = new GameObject(head[0].Substring(slash + 1), true);
                    go.transform.SetParent(parent);
                }
                for (int i = 1; i < head.Length; i++)
                {
                    string[] kv = head[i].Split('=');
                    switch (kv[0])
                    {
                        case "tag": go.tag = kv[1]; break;
                        case "pos": go.transform.localPosition = (Vector3)Parse(typeof(Vector3), kv[1]); break;
                        case "scale": go.transform.localScale = (Vector3)Parse(typeof(Vector3), kv[1]); break;
                        case "rot": go.transform.localRotation = Quaternion.Euler(0, 0, float.Parse(kv[1], CultureInfo.InvariantCulture)); break;
                        case "inactive": go.SetActive(false); break;
                    }
                }
                for (int i = 1; i < parts.Length; i++)
                {
                    string[] words = parts[i].Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    Component c = go.AddComponent(FindType(words[0]));
                    for (int w = 1; w < words.Length; w++)
                        SetValue(c, words[w].Substring(0, words[w].IndexOf('=')), words[w].Substring(words[w].IndexOf('=') + 1));
                }
            }
            return root;
        }

        static Type FindType(string name)
        {
            foreach (string assembly in new[] { "UnityEngine", "Assembly-CSharp", "EasyTouch" })
            {
                try
                {
                    foreach (Type t in Assembly.Load(assembly).GetTypes())
                        if (t.Name == name && typeof(Component).IsAssignableFrom(t))
                            return t;
                }
                catch (FileNotFoundException)
                {
                }
            }
            throw new ArgumentException("no component type " + name);
        }

        static void SetValue(Component c, string member, string text)
        {
            FieldInfo f = c.GetType().GetField(member);
            if (f != null)
            {
                f.SetValue(c, Parse(f.FieldType, text));
                return;
            }
            PropertyInfo p = c.GetType().GetProperty(member);
            p.SetValue(c, Parse(p.PropertyType, text));
        }

        static object Parse(Type type, string text)
        {
            string[] n = text.Split(',');
            Func<int, float> f = i => float.Parse(n[i], CultureInfo.InvariantCulture);
            if (type == typeof(Vector3))
                return new Vector3(f(0), f(1), n.Length > 2 ? f(2) : 0);
            if (type == typeof(Vector2))
                return new Vector2(f(0), f(1));
            if (type == typeof(Color))
                return new Color(f(0), f(1), f(2), f(3));
            if (type == typeof(Sprite))
                return Load(text, typeof(Sprite));
            if (type == typeof(Sprite[]))
                return Array.ConvertAll(n, s => (Sprite)Load(s, typeof(Sprite)));
            if (type.IsEnum)
                return Enum.Parse(type, text);
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }
    }
}
