/*
 * Stand-in for the Unity engine's components and assets that the scripts use: Camera, renderers,
 * Material, Sprite, TextMesh, colliders, Rigidbody, audio, the UI Image, Texture2D and Android's
 * Java bridge. Nothing is drawn or played: sounds and the share intent are logged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5;

		public static Camera main
		{
			get { return GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
		}

		float Aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>
		/// This stub treats every camera as orthographic and facing along z, and ignores rotation;
		/// Unity uses the camera's full projection and transform. The point is offset from the
		/// position by orthographicSize and the screen aspect. For example, viewport (1, 1, 0) with
		/// size 5 on a 16:9 screen lands about 8.9 right of the camera and 5 up.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 viewport)
		{
			Vector3 p = transform.position;
			return new Vector3(p.x + (viewport.x - 0.5f) * 2 * orthographicSize * Aspect, p.y + (viewport.y - 0.5f) * 2 * orthographicSize, p.z + viewport.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 screen)
		{
			return ViewportToWorldPoint(new Vector3(screen.x / Screen.width, screen.y / Screen.height, screen.z));
		}

		public Ray ScreenPointToRay(Vector3 screen)
		{
			return new Ray { origin = ScreenToWorldPoint(screen), direction = transform.rotation * new Vector3(0, 0, 1) };
		}
	}

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Sprite : Object { }

	public class Renderer : Component
	{
		public bool enabled = true;
		internal Material mat;
		public string sortingLayerName = "Default";
		public int sortingOrder;

		/// <summary>The renderer's own material; as in Unity, reading it makes one when there is none.</summary>
		public Material material
		{
			get { return mat ?? (mat = new Material { name = name + " (Instance)" }); }
			set { mat = value is null ? null : new Material { color = value.color, name = value.name }; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
		public float characterSize = 1;
	}

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class Collider2D : Behaviour { }

	public class BoxCollider2D : Collider2D { }

	public class CircleCollider2D : Collider2D { }

	public class Rigidbody : Component
	{
		/// <summary>
		/// New rigidbodies start kinematic in this stub, whereas Unity's Rigidbody defaults to
		/// isKinematic false.
		/// </summary>
		public bool isKinematic = true;
		public Vector3 velocity;
	}

	public class AudioSource : Behaviour
	{
		public void Play() { Debug.Log(AudioListener.pause ? "sound " + name + " (paused)" : "sound " + name); }
	}

	public static class AudioListener
	{
		public static bool pause;
	}

	public enum TextureFormat { RGB24 }

	public class Texture2D : Object
	{
		readonly int width, height;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>Nothing is drawn, so the pixels stay blank.</summary>
		public void ReadPixels(Rect source, int destX, int destY) { }

		public void Apply() { }

		/// <summary>A real PNG of the blank RGB pixels.</summary>
		public byte[] EncodeToPNG()
		{
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			Chunk(png, "IHDR", BigEndian(width).Concat(BigEndian(height)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
			MemoryStream pixels = new MemoryStream();
			using (ZLibStream zlib = new ZLibStream(pixels, CompressionLevel.Fastest))
				for (int row = 0; row < height; row++)
					zlib.Write(new byte[1 + width * 3]);
			Chunk(png, "IDAT", pixels.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static byte[] BigEndian(int value) { return new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value }; }

		static void Chunk(Stream png, string type, byte[] data)
		{
			byte[] typed = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			uint crc = 0xFFFFFFFF;
			foreach (byte b in typed)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			png.Write(BigEndian(data.Length));
			png.Write(typed);
			png.Write(BigEndian((int)~crc));
		}
	}

	/// <summary>Keeps what is set on an intent; startActivity logs it.</summary>
	public class AndroidJavaObject
	{
		readonly string className;
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public AndroidJavaObject(string className) { this.className = className; }

		public T Call<T>(string methodName, params object[] args)
		{
			values[methodName == "putExtra" ? (string)args[0] : methodName] = methodName == "putExtra" ? args[1] : args[0];
			return (T)(object)this;
		}

		public void Call(string methodName, params object[] args)
		{
			AndroidJavaObject chooser = (AndroidJavaObject)args[0], intent = (AndroidJavaObject)chooser.values["intent"];
			Debug.Log(className + " " + methodName + ": action " + intent.Value("setAction") + ", type " + intent.Value("setType")
				+ ", text \"" + intent.Value("android.intent.extra.TEXT") + "\", stream " + intent.Value("android.intent.extra.STREAM")
				+ ", chooser \"" + chooser.Value("title") + "\"");
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			AndroidJavaObject result = new AndroidJavaObject(methodName == "parse" ? "android.net.Uri" : "android.content.Intent");
			result.values[methodName == "parse" ? "uri" : "intent"] = args[0];
			if (methodName == "createChooser")
				result.values["title"] = args[1];
			return (T)(object)result;
		}

		/// <summary>Intent constants such as ACTION_SEND read android.intent.action.SEND; objects read as new objects.</summary>
		public T GetStatic<T>(string fieldName)
		{
			if (typeof(T) == typeof(string))
				return (T)(object)("android.intent." + fieldName.Substring(0, fieldName.IndexOf('_')).ToLowerInvariant() + "." + fieldName.Substring(fieldName.IndexOf('_') + 1));
			return (T)(object)new AndroidJavaObject(fieldName);
		}

		string Value(string key) { return values.TryGetValue(key, out object v) ? v is AndroidJavaObject o ? o.Value("uri") : v?.ToString() : ""; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public float fillAmount = 1;
		public Color color = Color.white;

		/// <summary>Nothing is drawn, so the alpha is set at once.</summary>
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { color.a = alpha; }
	}
}
