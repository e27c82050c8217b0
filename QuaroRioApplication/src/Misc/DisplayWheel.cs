/*
 * Runs a prize wheel: OnAction picks a random slot, spins the background to land on it, flashes
 * that slot and reports its type and parameter to the caller. Both spinning parts carry tweens
 * named "animation", which lets other code tell whether a spin is running. After each spin the
 * background returns to rotation 0 and every slot refreshes its states.
 */
using System;
using UnityEngine;
using DG.Tweening;
using QuaroRio.Application.Entities;
using QuaroRio.Entities;
using QuaroRio.Audio;

namespace QuaroRio.Application.Misc
{

public class DisplayWheel : Entity
{
	public enum Type
	{
		NONE,
		CURRENCY,
		BALL,
		PLATE
	}

	[Serializable]
	public struct AudioSources
	{
		public AudioSource action;
		public AudioSource complete;
	}

	[Header("Audio sources references")]
	public AudioSources audioSources;
	[Header("WheelDisplay references")]
	public Node background;
	public Node decoration1;
	public Node decoration2;
	[Header("WheelDisplay references")]
	public System.Collections.Generic.List<DisplayWheelElement> elements;

	protected override void OnCreate()
	{
		base.OnCreate();

		decoration1.StopTweens();

		decoration1.SetRotation(0d);
		background.SetRotation(0d);

		foreach(DisplayWheelElement element in elements)
		{
			element.Create();
		}
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();

		foreach(DisplayWheelElement element in elements)
		{
			element.Destroy();
		}
	}

	public virtual void OnAction(Action<Type, int> action)
	{
		// The slot index sets the stop angle: i = 2 gives -(3600 + 90) plus up to ±10 degrees,
		// which is ten full turns and 90 more, and elements[i] is the slot reported.
		var i = Math.Random(0, 7);
		var rotation = -(3600 + i * 45) + Math.Random(-10d, 10d);

		decoration1.Sequence(Tweener_Rotate.RotateBy(decoration1, 0.05, -20), Tweener_Rotate.RotateBy(decoration1, 0.05, 20), Tweener_Misc.Loops(decoration1, 39), Tweener_Misc.Name(decoration1, "animation"));
		// The wiggle's timeScale eases from 2 down to 0.4 over 4 seconds, the same length as the
		// spin, so the wiggle slows as the wheel does.
		DOTween.To((value) =>
		{
			decoration1.GetTween("animation").timeScale = value;
		}, 2f, 0.4f, 4f).SetEase(Ease.OutSine, 0, 6);

		background.Sequence
		(
			Tweener_Rotate.RotateBy(background, 4d, rotation)
				.SetEase(Ease.OutSine, 0, 6),
			Tweener_Misc.Finish(background, () =>
			{
				var element = elements[i];
				// The chosen slot flashes white and back three times before the callback gets its
				// type and parameter.
				element.Sequence(Tweener_Color.Color(element, 0.1, 1, 1, 1, 1), Tweener_Color.Color(element, 0.1, element.GetColor()), Tweener_Color.Color(element, 0.1, 1, 1, 1, 1), Tweener_Color.Color(element, 0.1, element.GetColor()), Tweener_Color.Color(element, 0.1, 1, 1, 1, 1), Tweener_Color.Color(element, 0.1, element.GetColor()), Tweener_Misc.Finish(element, () =>
				{
					action.Invoke(element.type, element.parameter);
				}));
				Sound.Play(audioSources.complete);
			}),
			Tweener_Delay.Delay(background, 1),
			Tweener_Misc.Finish(background, () =>
			{
				background.SetRotation(0d);

				foreach(DisplayWheelElement element in elements)
				{
					element.UpdateStates();
				}
			}),
			Tweener_Misc.Name(background, "animation")
		);

		Sound.Play(audioSources.action);
	}
}

}
