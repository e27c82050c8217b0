/*
 * Label overlay for a store tile: Create(Item) shows the overlay, then writes a number chosen by
 * the item's category; categories not listed below leave the text untouched.
 */
using QuaroRio.Entities;
using QuaroRio.Application.Entities;
using UnityEngine;

namespace QuaroRio.Application.Misc
{

public class DisplayStoreElementState : Entity
{
	[Header("DisplayStoreElementState references")]
	public Text text;

	protected override void OnCreate()
	{
		base.OnCreate();
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	/// <summary>
	/// The label shows what is still missing (challenges or stages), or the price once the goal is
	/// met.
	/// </summary>
	public virtual void Create(Item item)
	{
		Create();

		switch(item.category)
		{
			case Item.Category.CURRENCY:
			text.SetData(item.price);
			break;

			case Item.Category.VIDEO:
			text.SetData(item.video);
			break;

			case Item.Category.MISSION:
			switch(item.missions > controller.controllers.mission.GetCompleteMissions())
			{
				// For example, 5 missions required with 3 complete shows 2; once 5 are complete,
				// the price is shown instead.
				case true: text.SetData(item.missions - controller.controllers.mission.GetCompleteMissions()); break;
				default: text.SetData(item.price); break;
			}
			break;

			case Item.Category.STAGE:
			switch(item.stage > controller.counter.values.level)
			{
				// Stages follow the same rule: stage 12 at level 9 shows 3.
				case true: text.SetData(item.stage - controller.counter.values.level); break;
				default: text.SetData(item.price); break;
			}
			break;
		}
	}
}

}
