// Stand-in for the Unity engine's camera, renderer, GUI, sound and assets. Sound is silent; the
// renderer draws a plain text picture of what the camera sees.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				foreach (var c in Engine.Active<Camera>())
					if (c.tag == "MainCamera")
						return c;
				return null;
			}
		}

		// The renderer's stand-in: one character a unit cell, more of the plane the farther the camera
		// is; a one-character TextMesh shows its character, any other renderer its glyph.
		public string Draw()
		{
			Vector3 eye = transform.position;
			float halfHeight = Mathf.Max(1, -eye.z) / 2, halfWidth = halfHeight * Screen.width / Screen.height;
			int top = Mathf.RoundToInt(eye.y + halfHeight), left = Mathf.RoundToInt(eye.x - halfWidth);
			int rows = 2 * Mathf.RoundToInt(halfHeight) + 1, columns = 2 * Mathf.RoundToInt(halfWidth) + 1;
			var picture = new char[rows, columns];
			foreach (var r in Engine.Active<Renderer>())
			{
				var text = r.GetComponent(typeof(TextMesh)) as TextMesh;
				char glyph = text != null && text.text != null && text.text.Length == 1 ? text.text[0] : r.glyph;
				Vector3 p = r.transform.position;
				int row = top - Mathf.RoundToInt(p.y), column = Mathf.RoundToInt(p.x) - left;
				if (glyph != '\0' && row >= 0 && row < rows && column >= 0 && column < columns)
					picture[row, column] = glyph;
			}
			var sb = new StringBuilder();
			for (int row = 0; row < rows; row++)
			{
				for (int column = 0; column < columns; column++)
					sb.Append(picture[row, column] == '\0' ? ' ' : picture[row, column]);
				sb.Append('\n');
			}
			return sb.ToString();
		}
	}

	public class Renderer : Component
	{
		public Material material;
		// Stand-in: the character that the text picture shows for this renderer ('\0': none).
		public char glyph;
	}

	public enum FilterMode { Point, Bilinear }

	public class Texture : Object
	{
		public FilterMode filterMode = FilterMode.Bilinear;
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
	}

	public class TextMesh : Component
	{
		public string text;
	}

	public enum WrapMode { Default, Loop }

	public class Animation : Behaviour
	{
		public WrapMode wrapMode;

		// Nothing is animated in the text picture.
		public void Play() { }
		public void Rewind() { }
		public void Stop() { }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		// Stand-in: the clips played once since whoever runs the frames last cleared it.
		public static readonly List<string> played = new List<string>();
		public AudioClip clip;
		public bool mute;
		public float volume = 1, pitch = 1;
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = clip != null; }

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (!mute && clip != null)
				played.Add(clip.name);
		}
	}

	public class ParticleEmitter : Component
	{
		public bool emit;
		// Stand-in: how many bursts Emit has made.
		public int bursts;

		public void Emit() { bursts++; }
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}

	public class GUIStyle
	{
		public string name;
	}

	public class GUISkin : Object
	{
		public GUIStyle[] customStyles = new GUIStyle[0];

		public GUIStyle GetStyle(string styleName) { return Array.Find(customStyles, s => s.name == styleName); }
	}

	public static class GUI
	{
		// Stand-in: the frame's labels, for whoever runs the frames to show.
		public static readonly List<string> labels = new List<string>();
		public static GUISkin skin;

		public static void Label(Rect position, string text) { labels.Add(text); }
		public static void Label(Rect position, string text, GUIStyle style) { labels.Add(text); }
	}
}
