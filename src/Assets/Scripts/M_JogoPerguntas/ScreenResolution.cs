/*
 * Tracks the screen size and exposes static scale factors relative to a 480 by 800 reference
 * layout, along with a full-screen rect and a Resize flag. Awake computes them once, and OnGUI
 * recomputes them when the size changes: 960 by 1600 gives proportions of 2.
 */
using UnityEngine;

public class ScreenResolution : MonoBehaviour 
{
	public const float ScreenDefaultWidth = 480;
	public const float ScreenDefaultHeight = 800;

	public static bool Resize
	{
		get;
		private set;
	}

	public static float PropWidth
	{
		get;
		private set;
	}

	public static float PropHeight
	{
		get;
		private set;
	}

	public static Rect FullScreen
	{
		get;
		private set;
	}

	Vector2 _screenSize;

	public RectTransform rtCanvas;

	void Awake()
	{

		Resize = true;
		PropWidth = Screen.width / ScreenDefaultWidth;
		PropHeight = Screen.height / ScreenDefaultHeight;
		_screenSize = new Vector2 (Screen.width, Screen.height);
		FullScreen = new Rect (0,0,Screen.width, Screen.height);

	}

	void OnGUI ()
	{
		// A zero proportion forces recomputation, since -1 never matches a screen width.
		if (PropWidth == 0)
		{
			_screenSize.x = -1;
		}
		// Resize stays true from a size change until the next OnGUI call that sees the same size,
		// and OnGUI can run several times per frame.
		if (Screen.width != _screenSize.x || Screen.height != _screenSize.y)
		{
			Resize = true;
			PropWidth = Screen.width / ScreenDefaultWidth;
			PropHeight = Screen.height / ScreenDefaultHeight;
			_screenSize = new Vector2 (Screen.width, Screen.height);
			FullScreen = new Rect (0,0,Screen.width, Screen.height);
		}
		else if (Resize)
		{
			Resize = false;
		}
	}
}
