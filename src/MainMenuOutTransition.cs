/*
 * Runs the base out-transition for a scene. Once _root is set, it calls the background's
 * AnimateOut a single time, and only when the type is Inner; other types animate nothing here.
 */
using Hive;
using UnityEngine;

public class MainMenuOutTransition : AnimationOutTransition
{
	private BackgroundController _animator;
	private BackgroundController.Type _type;
	private bool _backAnimated;

	public MainMenuOutTransition(UnityEngine.SceneManagement.Scene scene, BackgroundController animator, BackgroundController.Type type)
		: base(scene)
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
			if(_type == BackgroundController.Type.Inner)
				_animator.AnimateOut();
		}
	}
}
