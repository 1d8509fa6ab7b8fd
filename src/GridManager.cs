/*
 * Computes the pixel layout of the game HUD, modal windows and font sizes from a single scale,
 * screenUnit: the shorter screen side divided by 20, capped at 40. Update compares the cached
 * screen size with Screen.width and Screen.height and rebuilds every rectangle when they differ.
 * The cache starts at 0, so the first Update always builds the layout, after Start has allocated
 * the ball and action arrays. The rebuild also writes font sizes into GameMenu's and Interface's
 * styles and passes the new orientation to each menu singleton. Other code reads the public
 * rectangles and uses CalculateRect and the fill helpers to place items in screen units.
 */
using UnityEngine;

public class GridManager : Singleton<GridManager>
{
	private const int maxButtons = 6;

	public Rect shotButton;

	public Rect[] actionsPanel;

	public Rect adjustButton;

	public Rect cameraButton;

	public Rect player1Name;

	public Rect player2Name;

	public Rect[] player1Balls;

	public Rect[] player2Balls;

	public Rect player1Fouls;

	public Rect player2Fouls;

	public Rect player1Points;

	public Rect player2Points;

	public Rect pausedWindow;

	public Rect pausedReturnToGameButton;

	public Rect pausedRestartGameButton;

	public Rect pausedHelpButton;

	public Rect pausedSettingsButton;

	public Rect pausedBackToMainMenu;

	public Rect adjustBallWindow;

	public Rect adjustBallBackgroundTexture;

	public Rect adjustBallBackToGameButton;

	public Rect adjustBallResetButton;

	/// <summary>
	/// Recomputed on every dialog frame by GameMenu.OnGUI from the pointer offset;
	/// UpdateWindowSizeChanged only sets its starting position.
	/// </summary>
	public Rect adjustBallPointerTexture;

	/// <summary>
	/// Window-local top-left of a one-unit pointer, placed so the pointer's center matches the
	/// center of the adjustment background.
	/// </summary>
	public Vector2 adjustBallWindowCenter;

	public Vector2 adjustBallScreenCenter;

	public Rect gameOverWindow;

	public Rect gameOverWindowMessage;

	public Rect gameOverWindowButtonRestart;

	public Rect gameOverWindowButtonBack;

	public Rect gameMessage;

	public Rect fullScreen;

	private int screenWidth;

	private int screenHeight;

	private Interface userInterface;

	/// <summary>
	/// Pixels per layout unit; it stays 40 until the first rebuild.
	/// </summary>
	public int screenUnit = 40;

	private int minUnits = 20;

	public float scrollSliderWidth = 25f;

	private void Start()
	{
		userInterface = Singleton<Interface>.Instance;
		// Sixteen ball slots per player and four action slots; they must exist before Update's
		// first rebuild fills them.
		player1Balls = new Rect[16];
		player2Balls = new Rect[16];
		actionsPanel = new Rect[4];
	}

	private void Update()
	{
		if (screenHeight != Screen.height || screenWidth != Screen.width)
		{
			UpdateWindowSizeChanged();
		}
	}

	/// <summary>
	/// Examples: 1920×1080 gives 1080/20 = 54, which is capped to 40; 800×480 gives 24. The cast
	/// truncates, so a short side of 530 gives 26.5, which becomes 26.
	/// </summary>
	private int GetScreenUnit(float screenWidth, float screenHeight)
	{
		float unit = 0f;
		if (screenWidth < screenHeight)
		{
			unit = screenWidth / minUnits;
		}
		else
		{
			unit = screenHeight / minUnits;
		}
		if (unit > 40f)
		{
			unit = 40f;
		}
		return (int)unit;
	}

	public Rect CalculateRect(float width, float height)
	{
		return CalculateRect(width, height, 0f, 0f);
	}

	public Rect CalculateRect(float width, float height, float translationHorizontal, float translationVertical)
	{
		return CalculateRect(width, height, translationHorizontal, translationVertical, HorizontalAlignment.Center, VerticalAlignment.Center);
	}

	/// <summary>
	/// Sizes and offsets are in screen units. The anchor is the left, center or right edge (top,
	/// center or bottom); any other alignment value gives 0. The rectangle is centered on the
	/// anchor plus the offset. Example on 800×480 with screenUnit 40: width 4, height 2 and offset
	/// (1, 0) give anchor (440, 240) and Rect(360, 200, 160, 80).
	/// </summary>
	public Rect CalculateRect(float width, float height, float translationHorizontal, float translationVertical, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment)
	{
		float anchorX = 0f;
		float anchorY = 0f;
		switch (horizontalAlignment)
		{
		default:
			anchorX = 0f;
			break;
		case HorizontalAlignment.Center:
			anchorX = screenWidth / 2f;
			break;
		case HorizontalAlignment.Right:
			anchorX = screenWidth;
			break;
		}
		switch (verticalAlignment)
		{
		default:
			anchorY = 0f;
			break;
		case VerticalAlignment.Center:
			anchorY = screenHeight / 2f;
			break;
		case VerticalAlignment.Bottom:
			anchorY = screenHeight;
			break;
		}
		anchorX += translationHorizontal * screenUnit;
		anchorY += translationVertical * screenUnit;
		return new Rect(anchorX - width * screenUnit / 2f, anchorY - height * screenUnit / 2f, width * screenUnit, height * screenUnit);
	}

	public int CalculateFontSize(float scale)
	{
		return (int)(scale * screenUnit);
	}

	/// <summary>
	/// Both fields are ints, so the division truncates: 810 px at 40 per unit counts as 20 units,
	/// and edges of 1 and 1 leave 18.
	/// </summary>
	public float CalculateHorizontalFill(float leftEdge, float rightEdge)
	{
		return screenWidth / screenUnit - leftEdge - rightEdge;
	}

	public float CalculateVerticalFill(float topEdge, float bottomEdge)
	{
		return screenHeight / screenUnit - topEdge - bottomEdge;
	}

	private void UpdateWindowSizeChanged()
	{
		float reservedHeight = 0f;
		screenHeight = Screen.height;
		screenWidth = Screen.width;
		screenUnit = GetScreenUnit(screenWidth, screenHeight);
		userInterface.guiSkin.horizontalSliderThumb.fixedWidth = screenUnit;
		Singleton<GameMenu>.Instance.guiSkinMainMenu.button.fontSize = screenUnit;
		// Rectangles outside any window are in screen pixels with the origin at the top-left.
		fullScreen = new Rect(0f, 0f, screenWidth, screenHeight);
		// The shot button fills the bottom-right 5×5 units. At the bottom left, the 4×4 adjust
		// button sits at the bottom with the 3×3 camera button directly above it.
		shotButton = new Rect(screenWidth - 5 * screenUnit, screenHeight - 5 * screenUnit, 5 * screenUnit, 5 * screenUnit);
		adjustButton = new Rect(0f, screenHeight - 4 * screenUnit, 4 * screenUnit, 4 * screenUnit);
		cameraButton = new Rect(0f, screenHeight - 7 * screenUnit, 3 * screenUnit, 3 * screenUnit);
		player1Name = new Rect(0f, 0f, 9 * screenUnit, 2 * screenUnit);
		player2Name = new Rect(screenWidth - 9 * screenUnit, 0f, 9 * screenUnit, 2 * screenUnit);
		player1Fouls = new Rect(0f, 3 * screenUnit, 6 * screenUnit, screenUnit);
		player2Fouls = new Rect(screenWidth - 6 * screenUnit, 3 * screenUnit, 6 * screenUnit, screenUnit);
		player1Points = new Rect(0f, 4 * screenUnit, 6 * screenUnit, screenUnit);
		player2Points = new Rect(screenWidth - 6 * screenUnit, 4 * screenUnit, 6 * screenUnit, screenUnit);
		for (int i = 0; i < 16; i++)
		{
			// Player 1 icons run rightward from 10 px and player 2 icons run leftward from 10 px
			// inside the right edge, both in the row two units down.
			player1Balls[i] = new Rect(10 + i * screenUnit, 2 * screenUnit, screenUnit, screenUnit);
			player2Balls[i] = new Rect(screenWidth - 10 - (i + 1) * screenUnit, 2 * screenUnit, screenUnit, screenUnit);
		}
		for (int j = 0; j < 4; j++)
		{
			// Action slots form a column at the right edge. It starts 7 units above the bottom,
			// clear of the 5-unit shot button, and rises two units per slot: with unit 40 on an
			// 800-high screen, slot 0 is at y 520 and slot 3 at y 280.
			actionsPanel[j] = new Rect(screenWidth - 2 * screenUnit, screenHeight - (7 + 2 * j) * screenUnit, 2 * screenUnit, 2 * screenUnit);
		}
		adjustBallWindow = new Rect(screenWidth / 2 - 6 * screenUnit, screenHeight / 2 - 8 * screenUnit, 12 * screenUnit, 16 * screenUnit);
		// Rectangles drawn inside a window function use window-local coordinates, so these are
		// relative to adjustBallWindow's top-left.
		adjustBallBackgroundTexture = new Rect(adjustBallWindow.width / 2f - 5 * screenUnit, adjustBallWindow.height / 2f - 6 * screenUnit, 10 * screenUnit, 10 * screenUnit);
		adjustBallBackToGameButton = new Rect(adjustBallWindow.width / 2f - 6 * screenUnit, adjustBallWindow.height - 3 * screenUnit, 5.5f * screenUnit, 2 * screenUnit);
		adjustBallResetButton = new Rect(adjustBallWindow.width / 2f + 0.2f * screenUnit, adjustBallWindow.height - 3 * screenUnit, 5.5f * screenUnit, 2 * screenUnit);
		// Puts the pointer's center at (width/2, height/2 − unit), the same point as the center of
		// the 10×10 background above.
		adjustBallWindowCenter = new Vector2(adjustBallWindow.width / 2f - screenUnit / 2f, adjustBallWindow.height / 2f - 3 * screenUnit / 2f);
		// In GUI coordinates the background center lies at Screen.height/2 − unit. Counted up from
		// the bottom of the screen that point is Screen.height/2 + unit, which is the value stored
		// here.
		adjustBallScreenCenter = new Vector2(Screen.width / 2f, Screen.height / 2f + screenUnit);
		adjustBallPointerTexture = new Rect(adjustBallWindowCenter.x, adjustBallWindowCenter.y, screenUnit, screenUnit);
		pausedWindow = new Rect(screenWidth / 2 - 5 * screenUnit, screenHeight / 2 - 8.5f * screenUnit, 10 * screenUnit, 17 * screenUnit);
		// The paused buttons stack in three-unit steps, each two units tall, with pausedHelpButton
		// in the middle slot.
		pausedReturnToGameButton = new Rect(pausedWindow.width / 2f - 4 * screenUnit, pausedWindow.height / 2f - 6.5f * screenUnit, 8 * screenUnit, 2 * screenUnit);
		pausedRestartGameButton = new Rect(pausedWindow.width / 2f - 4 * screenUnit, pausedWindow.height / 2f - 3.5f * screenUnit, 8 * screenUnit, 2 * screenUnit);
		pausedHelpButton = new Rect(pausedWindow.width / 2f - 4 * screenUnit, pausedWindow.height / 2f - 0.5f * screenUnit, 8 * screenUnit, 2 * screenUnit);
		pausedSettingsButton = new Rect(pausedWindow.width / 2f - 4 * screenUnit, pausedWindow.height / 2f + 2.5f * screenUnit, 8 * screenUnit, 2 * screenUnit);
		pausedBackToMainMenu = new Rect(pausedWindow.width / 2f - 4 * screenUnit, pausedWindow.height / 2f + 5.5f * screenUnit, 8 * screenUnit, 2 * screenUnit);
		gameOverWindow = new Rect(screenWidth / 2 - 9 * screenUnit, screenHeight / 2 - 5 * screenUnit, 18 * screenUnit, 11 * screenUnit);
		gameOverWindowMessage = new Rect(gameOverWindow.width / 2f - 8 * screenUnit, gameOverWindow.height / 2f - 4 * screenUnit, 16 * screenUnit, 6 * screenUnit);
		gameOverWindowButtonBack = new Rect(gameOverWindow.width / 2f - 7f * screenUnit, gameOverWindow.height - 3 * screenUnit, 7 * screenUnit, 2 * screenUnit);
		gameOverWindowButtonRestart = new Rect(gameOverWindow.width / 2f + 1f * screenUnit, gameOverWindow.height - 3 * screenUnit, 7 * screenUnit, 2 * screenUnit);
		// Font sizes are written straight into GameMenu's styles, so the GameMenu instance must
		// exist before the first rebuild.
		Singleton<GameMenu>.Instance.guiStylePlayerRight.fontSize = screenUnit;
		Singleton<GameMenu>.Instance.guiStylePlayerLeft.fontSize = screenUnit;
		Singleton<GameMenu>.Instance.guiStyleFoulsRight.fontSize = (int)(2 * screenUnit / 3f);
		Singleton<GameMenu>.Instance.guiStyleFoulsLeft.fontSize = (int)(2 * screenUnit / 3f);
		Singleton<GameMenu>.Instance.guiStyleMessageCenter.fontSize = 2 * screenUnit;
		gameMessage = new Rect(screenWidth / 2 - 9 * screenUnit, screenHeight / 2 - 9 * screenUnit, 18 * screenUnit, 18 * screenUnit);
		// Only a strictly wider screen counts as landscape; a square screen counts as portrait.
		ScreenOrientation screenOrientation = (Screen.width > Screen.height) ? ScreenOrientation.Landscape : ScreenOrientation.Portrait;
		Singleton<MainMenu>.Instance.UpdateWindowSizeChanged(screenOrientation);
		Singleton<RankingMenu>.Instance.UpdateWindowSizeChanged(screenOrientation);
		Singleton<AchievementsMenu>.Instance.UpdateWindowSizeChanged(screenOrientation);
		Singleton<ProfilesMenu>.Instance.UpdateWindowSizeChanged(screenOrientation);
		Singleton<LevelMenu>.Instance.UpdateWindowSizeChanged(screenOrientation);
		Singleton<CreditsMenu>.Instance.UpdateWindowSizeChanged(screenOrientation);
		Singleton<SettingsMenu>.Instance.UpdateWindowSizeChanged(screenOrientation);
		Singleton<CashMenu>.Instance.UpdateWindowSizeChanged(screenOrientation);
		Singleton<TournamentSelectMenu>.Instance.UpdateWindowSizeChanged(screenOrientation);
		Singleton<TournamentTreeMenu>.Instance.UpdateWindowSizeChanged(screenOrientation);
		userInterface.UpdateWindowSizeChanged(screenOrientation);
		// In landscape, unit is capped so that 30 units fit across the width; in portrait, so that
		// 26 fit down the height. Landscape 1920×1080: unit 40 and 1200 < 1920, so buttons and
		// boxes get 30, windows 40 and labels 26. Portrait 480×800: unit 24 and 624 < 800, giving
		// 18, 24 and 16.
		if (screenWidth > screenHeight)
		{
			float width = screenWidth;
			float height = screenHeight;
			int unit = screenUnit;
			if (reservedHeight > 3 * screenUnit)
			{
				height = (height - reservedHeight) * 1.05f;
				unit = GetScreenUnit(width, height);
			}
			if (30f * unit > width)
			{
				unit = (int)(width / 30f);
			}
			userInterface.guiSkin.button.fontSize = (int)(unit / 1.3f);
			userInterface.guiSkin.box.fontSize = (int)(unit / 1.3f);
			userInterface.guiSkin.window.fontSize = unit;
			userInterface.guiSkin.label.fontSize = (int)(unit / 1.5f);
		}
		else
		{
			float width = screenWidth;
			float height = screenHeight;
			int unit = screenUnit;
			if (reservedHeight > 3 * screenUnit)
			{
				height = (height - reservedHeight) * 1.05f;
				unit = GetScreenUnit(width, height);
			}
			if (26f * unit > height)
			{
				unit = (int)(height / 26f);
			}
			userInterface.guiSkin.button.fontSize = (int)(unit / 1.3f);
			userInterface.guiSkin.box.fontSize = (int)(unit / 1.3f);
			userInterface.guiSkin.window.fontSize = unit;
			userInterface.guiSkin.label.fontSize = (int)(unit / 1.5f);
		}
	}

	/// <summary>
	/// Copies the style, so CalcHeight runs on a separate instance. The overload that takes a style
	/// falls back to the current skin's label when style is null.
	/// </summary>
	public static float CalculateLabelHeight(string text, float width)
	{
		GUIStyle labelStyle = new GUIStyle(GUI.skin.label);
		return labelStyle.CalcHeight(new GUIContent(text), width);
	}

	public static float CalculateLabelHeight(string text, float width, GUIStyle style)
	{
		GUIStyle labelStyle = new GUIStyle(style ?? GUI.skin.label);
		return labelStyle.CalcHeight(new GUIContent(text), width);
	}

	/// <summary>
	/// The comparisons are strict, so a point exactly on an edge counts as outside; z is ignored.
	/// </summary>
	public static bool IsInsideRect(Vector3 position, Rect rect)
	{
		return position.x > rect.xMin && position.x < rect.xMax && position.y > rect.yMin && position.y < rect.yMax;
	}

	/// <summary>
	/// Subtracts the parent's origin: global (150, 120) inside a parent at (100, 100) becomes (50,
	/// 20), with the same size.
	/// </summary>
	public Rect GlobalToParentLocalRect(Rect global, Rect parent)
	{
		return new Rect(global.xMin - parent.xMin, global.yMin - parent.yMin, global.width, global.height);
	}
}
