/*
 * Plays the main menu's "AnimationIn" scene transition. On the first update after the base
 * transition has set _root, it starts one background animation: a MainMenu colour switch to Mint
 * for the Inner type, or AnimateIn for any other type. _backAnimated keeps this from running again
 * on later updates.
 */
using Hive;
using UnityEngine;

public class MainMenuInTransition : AnimationInTransition
{
	private BackgroundController _animator;
	private BackgroundController.Type _type;
	private bool _backAnimated;

	/// <summary>
	/// type defaults to Inner, so callers that omit it get the Mint colour switch.
	/// </summary>
	public MainMenuInTransition(BackgroundController animator, BackgroundController.Type type = BackgroundController.Type.Inner, bool autoplay = false, SceneLoadedHandler onCompleted = null)
		: base(Scenes.MainMenu, autoplay, "AnimationIn", onCompleted, null, true)
	{
		_animator = animator;
		_type = type;
	}

	public override void Update()
	{
		base.Update();

		if (_root != null && !_backAnimated)
		{
			_backAnimated = true;
			if (_type == BackgroundController.Type.Inner)
				_animator.SetColorsTo(BackgroundController.Colors.Mint, BackgroundController.SwitchType.MainMenu);
			else
				_animator.AnimateIn();
		}
	}
}
