/*
 * Runs the gameplay scene's entry and exit transitions. When the base transition is Waiting with a
 * root set, each switches to Animating at once, so the animation starts only one time. The
 * in-transition animates the board in, and the out-transition first hides boosters and back text,
 * then animates the board out. Each animation's callback sets Ending.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameplayInTransition : Hive.SceneTransition
{
	public GameplayInTransition(object data, Hive.SceneLoadedHandler onCompleted = null) :
		base("Gameplay", data, onCompleted) {}

	#region Overrided methods

	public override void Update()
	{
		base.Update();

		if (_root != null && State == TransitionState.Waiting)
		{
			State = TransitionState.Animating;
			var game = _root as GameManager;
			// If the root is not a GameManager, no animation runs and nothing here sets Ending.
			if (game != null)
			{
				game.Board.AnimateIn(() => State = TransitionState.Ending);
			}
		}
	}

	#endregion
}


public class GameplayOutTransition : Hive.SceneTransition
{
	public GameplayOutTransition(Scene gameplay, GameManager gameManager, Hive.SceneLoadedHandler onCompleted = null) :
		base(gameplay, onCompleted)
	{
		_game = gameManager;
	}

	#region Overrided methods

	public override void Update()
	{
		base.Update();

		if (_root != null && State == TransitionState.Waiting)
		{
			State = TransitionState.Animating;
			
			_game.HideBoosters();
			if (_game.BackText.Visible)
				_game.HideBackText();

			_game.Board.AnimateOut(() => State = TransitionState.Ending);
		}
	}

	#endregion
	
	GameManager _game;

}
