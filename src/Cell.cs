/*
 * A board cell that holds at most one field object and turns touch input on it into moves and
 * booster effects. A swipe adds up pan deltas until one axis passes a threshold, then asks the
 * content to collapse into the neighbouring cell. A tap while a booster is selected applies that
 * booster to a dice here; on a booster's unlock level, tutorial progress limits which cell is
 * accepted. Setting Content to null calls InvokeFalling, which marks idle objects above and
 * diagonally above for a fall check.
 */
using System;
using TouchScript.Gestures;
using UnityEngine;


[AddComponentMenu ("Double Dice/Cell")]
public class Cell : MonoBehaviour
{
	// Константа определяет, на сколько пикселей палец должен передвинуть по экрану, чтобы
	// был засчитан свайп ячейки
	private const float PAN_LENGTH = 20;

	// Игровые объекты на полях начинаются на отрицательной оси Z
	public const float OBJECTS_OFFSET = -10;

	// Размер игровой ячейки в пикселях
	public const float SIZE = 112;

	/// <summary>
	/// Used as the column and row index into the board; H + 1 is treated as the cell above in the
	/// falling checks.
	/// </summary>
	public short W, H;

	// Булевая переменная, показывает можно ли обрушать объект наискось
	public bool FallingSide;

	public BaseBoard Board;

	/// <summary>
	/// Both gestures are looked up in Start, and only for cells below the top row, so they stay
	/// null on the top row.
	/// </summary>
	private TransformGesture _pan;
	private TapGesture _tap;

	// Вектор, показывающий, на сколько игрок передвинул пальцем по экрану
	// После определённого порога будет засчитан свайп
	private Vector3 _panProgress;

	private FieldObject _content;
	public tk2dBaseSprite Sprite;
	[HideInInspector]
	public new Renderer renderer;

	[SerializeField]
	private bool _active;
	public bool IsBottom;


	/// <summary>
	/// Clearing the content starts a falling search with a recursion depth of 10.
	/// </summary>
	public FieldObject Content
	{
		get
		{
			return _content;
		}
		set
		{
			_content = value;
			if (_content == null)
			{
				InvokeFalling (10);
			}
		}
	}


	public bool Active
	{
		get
		{
			return _active;
		}
		set
		{
			_active = value;
			// renderer is assigned in Awake, so this setter needs Awake to have run first.
			renderer.enabled = value;

			// Если ячейка перестаёт быть активной, то уничтожи её содержимое
			if (!_active && _content != null)
			{
				Destroy (_content.gameObject);
			}
		}
	}


	// Определяет, может ли ячейка быть поставщиком обрушения наискось
	public bool CanKeepObject (BaseBoard board)
	{
		// With a board height of 8, a cell in row 7 returns false; a lower cell returns true when
		// the cell above is empty or its content does not prevent falling.
		return H < board.Height - 1 && (board [W, H + 1].Content == null || !board [W, H + 1].Content.PreventFalling);
	}


	public Color Color
	{
		get
		{
			return Sprite.color;
		}
		set
		{
			// Cell opacity is capped at 0.8: alpha 1.0 becomes 0.8, while alpha 0.5 is kept.
			if (value.a > 0.8F)
			{
				Sprite.color = Help.SetOpacity (value, 0.8F);
			}
			else
			{
				Sprite.color = value;
			}
			// The content gets white with the incoming alpha, not the capped one, and only when it
			// points back to this cell.
			if (Content != null && Content.Cell == this)
			{
				Color newColor = Color.white;
				newColor.a = value.a;
				Content.Color = newColor;
			}
		}
	}


	void Awake ()
	{
		renderer = GetComponent<Renderer> ();
	}


	void Start ()
	{
		// Top-row cells never subscribe to gestures, so they ignore swipes and taps.
		if (GameManager.Instance == null || H == GameManager.Instance.Board.Height - 1)
		{
			return;
		}

		_pan = gameObject.GetComponent<TransformGesture> ();
		_pan.StateChanged += OnPanStateChanged;
		_tap = gameObject.GetComponent<TapGesture> ();
		_tap.Tapped += (object sender, EventArgs e) =>
		{
			// Taps only matter with a targeted booster selected, the game running and a dice in
			// this cell.
			if (GameManager.Instance.Booster == BoosterType.None || GameManager.Instance.Booster == BoosterType.Shuffle ||
				GameManager.Instance.Paused || Content == null || Content.Type != FieldObject.Types.Dice)
			{
				return;
			}

			// On the unlock level, until the tutorial is passed, only the tutorial cell is
			// accepted; after that, each use on this level ends the tutorial again.
			if (Player.Instance.Level == Const.DESTROY_BOOSTER_UNLOCKS_AT)
			{
				if (!Player.Instance.BoosterDestroyTutorialPassed)
				{
					if (W != Tutorial.DESTROY_DICE.x || H != Tutorial.DESTROY_DICE.y)
					{
						return;
					}
				}
				Player.Instance.BoosterDestroyTutorialPassed = true;
				GameManager.Instance.EndBoosterTutorial ();
			}
			else if (Player.Instance.Level == Const.MAX_BOOSTER_UNLOCKS_AT)
			{
				if (!Player.Instance.BoosterMaxTutorialPassed)
				{
					if (W != Tutorial.MAX_DICE.x || H != Tutorial.MAX_DICE.y)
					{
						return;
					}
				}
				Player.Instance.BoosterMaxTutorialPassed = true;
				GameManager.Instance.EndBoosterTutorial ();
			}
			else if (Player.Instance.Level == Const.PLUS_BOOSTER_UNLOCKS_AT)
			{
				if (!Player.Instance.BoosterPlusTutorialPassed)
				{
					if (W != Tutorial.PLUS_DICE.x || H != Tutorial.PLUS_DICE.y)
					{
						return;
					}
				}
				Player.Instance.BoosterPlusTutorialPassed = true;
				GameManager.Instance.EndBoosterTutorial ();
			}

			BoosterType booster = GameManager.Instance.Booster;
			switch (booster) // Эффект бустера
			{
				case BoosterType.DestroyObject:
					ProtectableObject cube = Content as ProtectableObject;
					Booster.UseEffect (
						GameManager.Instance.BoosterDestroy,
						cube,
						delegate
					{
						if (cube != null)
						{
							cube.SetProtection (null, true);
						}
						cube.AnimatedDestroy ();
						SoundManager.Instance.PlaySfx (Audio.BoosterDestroy);
					}
					);
					// The booster is deselected and its count reduced right away, while the visual
					// effect runs later in the callback.
					GameManager.Instance.Booster = BoosterType.None;
					Player.Instance.BoosterDestroy--;
					break;

				case BoosterType.PlusLevel:
					// A dice at level 5 or above is left as is, and the booster stays selected,
					// unspent and unrecorded.
					if (Content.Level >= 5)
					{
						return;
					}

					Booster.LevelUpFiveDice (
						GameManager.Instance.Board,
						Content as Dice
					);
					GameManager.Instance.Booster = BoosterType.None;
					Player.Instance.BoosterPlus--;
					break;

				case BoosterType.UpDiceToMaxLevel:
					// As with PlusLevel, a dice at level 5 or above leaves the booster selected
					// and unspent.
					if (Content.Level >= 5)
					{
						return;
					}

					var dice = Content as Dice;
					Booster.UseEffect (
						GameManager.Instance.BoosterMax,
						dice,
						delegate
					{
						// Переводит кубик в 5 уровень
						dice.LevelUp (5);
						SoundManager.Instance.PlaySfx (Audio.BoosterMax);
						GameManager.Instance.Board.TurnEnded = true;
					}
					);
					GameManager.Instance.Booster = BoosterType.None;
					Player.Instance.BoosterMax--;
					break;
			}
			// Early returns skip this, so only boosters that got through the switch are recorded.
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent (string.Format ("Booster:{0}:Used", booster), 1f);
		}
		;
	}


	/// <summary>
	/// Moves off the board edge are ignored; Up stops at Height - 2 because the top row takes no
	/// moves, so with height 8 a move up from row 6 does nothing.
	/// </summary>
	private void TryMoveObject (ObjectMove direction)
	{
		switch (direction)
		{
			case ObjectMove.Down:
				if (H != 0)
				{
					Content.TryCollapse (GameManager.Instance.Board [W, H - 1]);
				}
				break;
			case ObjectMove.Up:
				if (H != GameManager.Instance.Board.Height - 2)
				{
					Content.TryCollapse (GameManager.Instance.Board [W, H + 1]);
				}
				break;
			case ObjectMove.Left:
				if (W != 0)
				{
					Content.TryCollapse (GameManager.Instance.Board [W - 1, H]);
				}
				break;
			case ObjectMove.Right:
				if (W != GameManager.Instance.Board.Width - 1)
				{
					Content.TryCollapse (GameManager.Instance.Board [W + 1, H]);
				}
				break;
		}
	}


	/// <summary>
	/// Returns true only when it marked an object for a fall check; depth bounds the climb up
	/// through empty cells.
	/// </summary>
	public bool InvokeFalling (int depth)
	{
		if (depth <= 0)
		{
			return false;
		}

		if (H + 1 >= Board.Height)
		{
			return false;
		}

		// Определение того, есть ли выше ячейка, и нужно ли обрушать этот объект
		if (Board [W, H + 1].Content != null)
		{
			// An object above that is already busy is left alone, and nothing else is searched.
			if (Board [W, H + 1].Content.State != State.Idle)
			{
				return false;
			}
			Board [W, H + 1].Content.State = State.ForCheck;
			return true;
		}

		// Определение того, по какой ячейке скатился объект благодаря гравитации
		if (Board [W, H + 1].InvokeFalling (depth - 1))
		{
			return true;
		}

		// Определение того, нужно ли обрушаться со сторон
		bool marked = false;
		if (W > 0)
		{
			if (Board [W - 1, H + 1].Content == null)
			{
				// The result of the diagonal climb is not counted; only direct marks set marked.
				Board [W - 1, H + 1].InvokeFalling (depth - 1);
			}
			else if (Board [W - 1, H + 1].Content.State == State.Idle)
			{
				Board [W - 1, H + 1].Content.State = State.ForCheck;
				marked = true;
			}
		}

		if (W < Board.Width - 1)
		{
			if (Board [W + 1, H + 1].Content == null)
			{
				Board [W + 1, H + 1].InvokeFalling (depth - 1);
			}
			else if (Board [W + 1, H + 1].Content.State == State.Idle)
			{
				Board [W + 1, H + 1].Content.State = State.ForCheck;
				marked = true;
			}
		}

		return marked;
	}


	// smallOnly отвечает за то, нужно ли проверять, обрушится ли объект в манипуляциях,
	// удалявших меньшие объекты.
	public void CheckForFalling (bool smallOnly = false)
	{
		// smallOnly leaves big objects in place.
		if (Content != null && Content.State == State.Idle && !(smallOnly && Content.IsBig))
		{
			Content.State = State.ForCheck;
		}
	}


	private void OnPanStateChanged (object sender, GestureStateChangeEventArgs e)
	{
		// Swipes are ignored while paused, on an empty cell, with a booster selected or on a
		// locked board.
		if (GameManager.Instance.Paused || Content == null ||
		GameManager.Instance.Booster != BoosterType.None ||
		GameManager.Instance.Board.Locked)
		{
			return;
		}

		Gesture.GestureState state = _pan.State;

		// Any state other than Changed resets the progress, so each drag starts from zero.
		if (state != Gesture.GestureState.Changed)
		{
			_panProgress = Vector3.zero;
			return;
		}

		_panProgress += _pan.LocalDeltaPosition;

		// Определение, с какой стороны произошел свайп
		ObjectMove? direction = null;
		// X is tested before Y, so a drag of (25, 30) counts as Right.
		if (_panProgress.x > PAN_LENGTH)
		{
			direction = ObjectMove.Right;
		}
		else if (_panProgress.x < -PAN_LENGTH)
		{
			direction = ObjectMove.Left;
		}
		else if (_panProgress.y > PAN_LENGTH)
		{
			direction = ObjectMove.Up;
		}
		else if (_panProgress.y < -PAN_LENGTH)
		{
			direction = ObjectMove.Down;
		}

		if (direction == null)
		{
			return;
		}
		TryMoveObject (direction.Value);
		// Cancelling ends the gesture, so one drag makes at most one move.
		_pan.Cancel ();
	}
}
