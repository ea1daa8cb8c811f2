/*
 * Runs the pig character. Until the pig is bought, a tap opens PigDialog; afterwards a tap only
 * plays a snort. Glasses appear as soon as PigBought turns true. The remaining methods set
 * Animator flags for walking, the popup and blinking, and ShowPopup does nothing once the pig is
 * bought.
 */
using UnityEngine;
using System;
using TouchScript.Gestures;

public class Pig : MonoBehaviour
{
    public TapGesture PigTap;

    public Animator Animator;

    public tk2dSprite Glasses;

    bool _glassesMode;

    void Start()
    {
        // Start runs again once the pig is bought, so the handler is taken off before it is added.
        PigTap.Tapped -= OnPigTapped;
        PigTap.Tapped += OnPigTapped;
        _glassesMode = Player.Instance.PigBought;
        if (_glassesMode)
        {
			Glasses.gameObject.SetActive(true);
        }
    }

	void Update()
	{
		// Once Start has set _glassesMode, this check stops calling Start again.
		if (!_glassesMode && Player.Instance.PigBought)
		{
			Start();
		}
	}

	void OnPigTapped(object sender, EventArgs e)
	{
		if (Player.Instance.PigBought)
		{
			SoundManager.Instance.PlaySfx(Audio.PigSnort);
			return;
		}
		var intention = new Hive.DialogIntention<Hive.AnimationInTransition, Hive.AnimationOutTransition>("PigDialog", sound: Audio.PigDialog);
		Hive.DialogManager.Instance.OpenDialog(intention);
	}

    

    void SetWalking()
    {
        Animator.SetBool("Walking", true);
    }

    void SetStaying()
    {
        Animator.SetBool("Walking", false);
    }

    void ShowPopup()
    {
		if (Player.Instance.PigBought) return;
        Animator.SetBool("Popup", true);
		SoundManager.Instance.PlaySfx(Audio.PigSnort);        
    }

    void HidePopup()
    {
        Animator.SetBool("Popup", false);
    }

    void Blink()
    {
        Animator.Play("Blink", 2);
    }
}
