/*
 * Creates tutorial hand sprites that show the player a gesture. Each method instantiates
 * Objects.Hand, moves it into the scene of its target, starts it at Palette.TransparentWhite and
 * fades it to white with tweens. The three gestures are a looping drag between two board cells, a
 * looping press pulse over a transform, and a single drag that destroys itself. The first two
 * return the sprite, since their RepeatForever loops never end on their own.
 */
using System;
using Hive;
using Tween;

using UnityEngine;
using SceneManager = UnityEngine.SceneManagement.SceneManager;

public static class Tutorial
{
	/// <summary>
	/// Z offset added to cell positions to set the hand's depth.
	/// </summary>
	private const float HandDepth = -25f;

	public static readonly Point2 DESTROY_DICE = new Point2(1, 3);
	/// <summary>
	/// MAX_DICE and PLUS_DICE both point to cell (3, 2).
	/// </summary>
	public static readonly Point2 MAX_DICE = new Point2(3, 2);
	public static readonly Point2 PLUS_DICE = new Point2(3, 2);

	public static tk2dSprite ShowHand(Board board, Point2 from, Point2 to)
	{
		tk2dSprite hand = UnityEngine.Object.Instantiate(Objects.Hand);
		SceneManager.MoveGameObjectToScene(hand.gameObject, board.gameObject.scene);
		hand.color = Palette.TransparentWhite;
		// After a 1 s delay the endless loop starts. Each pass snaps the hand back to the from
		// cell, fades in over 0.4 s, slides to the to cell over 0.8 s and fades out over 0.4 s, so
		// one cycle takes 1.6 s.
		hand.RunTween(new Sequence(
			new Delay(1),
			new InvokeAction(() =>
			{
				hand.RunTween(new RepeatForever(
					new Sequence(
					new InvokeAction(() => { hand.transform.position = Help.Translate(board[from.x, from.y].transform.position, 0, 0, HandDepth); }, true),
					new ColorTo(Color.white, 0.4f),
					new EaseExponentialOut(new PositionTo(Help.Translate(board[to.x, to.y].transform.position, 0, 0, HandDepth), 0.8f)),
					new ColorTo(Palette.TransparentWhite, 0.4f)
					)));
			}, false
					)
					));
		return hand;
	}



	/// <summary>
	/// Shows a pressing hand over a transform, shifted by offset and optionally turned upside down.
	/// </summary>
	public static tk2dSprite ShowHand(Transform pressObject, Vector2 offset = default(Vector2), bool flip = false)
	{
		tk2dSprite hand = UnityEngine.Object.Instantiate(Objects.Hand);
		SceneManager.MoveGameObjectToScene(hand.gameObject, pressObject.gameObject.scene);
		hand.color = Palette.TransparentWhite;
		// After 0.8 s the hand is placed at pressObject plus offset, one unit nearer on z, rotated
		// 180 degrees when flip is true, and then faded in over 0.4 s.
		hand.RunTween(new Sequence(
			new Delay(0.8f),
			new InvokeAction(() =>
			{
				hand.transform.position = Help.Translate(pressObject.position, offset.x, offset.y, -1f);
				if (flip)
					hand.transform.Rotate(0, 0, 180);
			}, false
					),
					new ColorTo(Color.white, 0.4f)
					));

		// A second tween on the same sprite scales it to 0.8 over 0.3 s and back to 1 over 0.6 s,
		// forever.
		hand.RunTween(
			 new RepeatForever(
					new Sequence(
						new EaseExponentialOut(new ScaleTo(0.8f, 0.3f)),
						new EaseExponentialOut(new ScaleTo(1, 0.6f))
					)));


		return hand;
	}


	/// <summary>
	/// Plays one drag from the from cell to the to cell and destroys the hand afterwards, so
	/// nothing is returned.
	/// </summary>
	public static void OneShotHand(BaseBoard board, Point2 from, Point2 to)
	{
		tk2dSprite hand = UnityEngine.Object.Instantiate(Objects.Hand);
		SceneManager.MoveGameObjectToScene(hand.gameObject, board.gameObject.scene);
		hand.color = Palette.TransparentWhite;
		// Timeline: fade in 0.1 s, slide 0.4 s, hold 0.1 s, fade out 0.3 s, then destroy, about
		// 0.9 s in total.
		hand.RunTween(new Sequence(
			new InvokeAction(() => { hand.transform.position = Help.Translate(board[from.x, from.y].transform.position, 0, 0, HandDepth); }, true),
			new ColorTo(Color.white, 0.1f),
			new EaseExponentialOut(new PositionTo(Help.Translate(board[to.x, to.y].transform.position, 0, 0, HandDepth), 0.4f)),
			new Delay(0.1f),
			new ColorTo(Palette.TransparentWhite, 0.3f),
			new DestroyObject(hand.gameObject)
				));
	}
}
