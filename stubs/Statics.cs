// Stand-in for Unity's static services (UnityEngine): not Unity, written from what src/ calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
	}

	public static class Screen
	{
		/// <summary>
		/// The screen size is fixed at 1200 by 800 here, whereas Unity reports the real window
		/// size.
		/// </summary>
		public static int width = 1200;
		public static int height = 800;
		public static bool lockCursor;
	}

	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { int v; return ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { ints[key] = value; }
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }
		public static void LoadLevel(string name) { Host.levelToLoad = name; }
	}

	public static class RenderSettings
	{
		public static float fogEndDistance = 300;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		internal static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		public static Vector3 mousePosition = new Vector3(600, 400, 0);
		public static bool GetKey(string name) { return held.Contains(name); }
		public static bool GetKeyDown(string name) { return down.Contains(name); }
		public static bool GetKeyDown(KeyCode key) { return GetKeyDown(key.ToString().ToLowerInvariant()); }
		public static bool GetKeyUp(string name) { return up.Contains(name); }
		public static bool GetButtonDown(string buttonName) { return down.Contains(buttonName); }
		public static bool GetMouseButton(int button) { return held.Contains("mouse " + button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains("mouse " + button); }
		public static bool anyKeyDown { get { return down.Count > 0; } }
	}

	public enum ScaleMode { StretchToFill }

	public class GUIStyle
	{
		public static GUIStyle none { get { return new GUIStyle(); } }
	}

	public static class GUI
	{
		public static int depth;
		public static Color color = Color.white, backgroundColor = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		static void Draw(Rect rect, string texture, string text)
		{
			Host.Drawn.Add(new Host.Drawing { rect = rect, texture = texture, text = text, color = color, matrix = matrix });
		}
		public static void DrawTexture(Rect position, Texture image) { Draw(position, image == null ? null : image.name, null); }
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { DrawTexture(position, image); }
		public static void Label(Rect position, string text, GUIStyle style) { Draw(position, null, text); }
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			// Any release of mouse button 0 inside the rectangle counts, with y flipped from
			// Input's bottom-up pixels, and nothing is drawn. Unity's button also requires the
			// press to start on it.
			return Input.GetMouseButtonUp(0) && position.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
		}
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			double a = angle * Math.PI / 180;
			float c = (float)Math.Cos(a), s = (float)Math.Sin(a);
			var m = Matrix4x4.identity;
			m[0, 0] = c; m[0, 1] = -s; m[1, 0] = s; m[1, 1] = c;
			m[0, 3] = pivotPoint.x - c * pivotPoint.x + s * pivotPoint.y;
			m[1, 3] = pivotPoint.y - s * pivotPoint.x - c * pivotPoint.y;
			GUI.matrix = m * GUI.matrix;
		}
	}
}
