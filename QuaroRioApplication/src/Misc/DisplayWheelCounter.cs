/*
 * Shows the time left until the stored "wheel.time" value every frame, as hours, minutes and
 * seconds. Once that time has passed and neither the wheel background nor this counter has an
 * "animation" tween, it asks the wheel screen to reset.
 */
using QuaroRio.Entities;
using QuaroRio.Application.Entities;
using QuaroRio.Audio;
using UnityEngine;

namespace QuaroRio.Application.Misc
{

public class DisplayWheelCounter : Entity
{
	[Header("DisplayWheelCounter references")]
	public Text text;

	protected override void OnCreate()
	{
		base.OnCreate();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	public virtual int GetTime()
	{
		return Storage.GetInt("wheel.time");
	}

	protected override void Update()
	{
		base.Update();

		text.SetData
		(
			Times.Decorate(Times.HoursLeft(GetTime())),
			Times.Decorate(Times.MinutesLeft(GetTime())),
			Times.Decorate(Times.SecondsLeft(GetTime()))
		);

		if(GetTime() - Times.Now() <= 0 && controller.screens.wheel.wheel.background.GetTween("animation") == null && GetTween("animation") == null)
		{
			controller.screens.wheel.OnReset();
		}
	}
}

}
