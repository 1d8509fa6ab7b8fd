// Stand-in for UnityEngine's Application, Debug, Resources and attributes.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string loadedLevelName { get; internal set; }

        // Records the name only; no scene is loaded.
        public static void LoadLevel(string name) => loadedLevelName = name;

        /// <summary>
        /// Unity ends the player; this stub only sends OnApplicationQuit to every component of
        /// every listed object, saves PlayerPrefs and sets Engine.quit, then returns.
        /// </summary>
        public static void Quit()
        {
            foreach (GameObject go in Engine.list.ToArray())
                foreach (Component c in go.components.ToArray())
                    Engine.Send(c, "OnApplicationQuit");
            PlayerPrefs.Save();
            Engine.quit = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.log(message == null ? "Null" : message.ToString());
    }

    public static class Resources
    {
        // A blank Texture2D of the image's size for Resources/<path>.png or .jpg beside the program, else null.
        public static Object Load(string path, Type systemTypeInstance)
        {
            // Any type Texture2D can't be assigned to gives null here; Unity's Resources.Load
            // loads other asset types too.
            if (!systemTypeInstance.IsAssignableFrom(typeof(Texture2D))) return null;
            foreach (string ext in new[] { ".png", ".jpg" })
            {
                string file = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (!File.Exists(file)) continue;
                (int w, int h) = ImageSize(File.ReadAllBytes(file));
                return new Texture2D(w, h) { name = System.IO.Path.GetFileName(path) };
            }
            return null;
        }

        // PNG: IHDR width and height; JPEG: the first start-of-frame marker.
        static (int, int) ImageSize(byte[] b)
        {
            int Be(int i, int n) { int v = 0; for (int k = 0; k < n; k++) v = v << 8 | b[i + k]; return v; }
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P') return (Be(16, 4), Be(20, 4));
            for (int i = 2; i + 9 < b.Length && b[i] == 0xFF; i += 2 + Be(i + 2, 2))
                if (b[i + 1] >= 0xC0 && b[i + 1] <= 0xCF && b[i + 1] != 0xC4 && b[i + 1] != 0xC8 && b[i + 1] != 0xCC)
                    return (Be(i + 7, 2), Be(i + 5, 2));
            return (0, 0);
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditModeAttribute : Attribute { }

    // Only named by src/EditBox.cs.
    public class TouchScreenKeyboard { }
    public class TextEditor { }
}
