// Substituto do motor Unity: desenho (GUI, texturas) e som, que aqui não desenham nem tocam nada.
namespace UnityEngine
{
    public static class GUI
    {
        private static readonly GUISkin _skin = new GUISkin();

        public static int depth { get; set; }
        public static Color color { get; set; } = Color.white;

        public static GUISkin skin
        {
            get { return _skin; }
        }

        /// <summary>
        /// Draws nothing in this stub, as do Label and Box; Unity would render to the screen during
        /// OnGUI.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image)
        {
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
        }

        public static void Box(Rect position, string text)
        {
        }
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle();
    }

    public class GUIStyle
    {
        public int fontSize;
        public RectOffset padding = new RectOffset(0, 0, 0, 0);
        public TextAnchor alignment;

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize;
            padding = other.padding;
            alignment = other.alignment;
        }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite();
        }
    }

    public class AudioClip : Object
    {
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name };
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1f;

        /// <summary>
        /// Plays nothing here; Unity would play the clip once at the source's volume.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
        }
    }
}
