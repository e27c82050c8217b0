/*
 * Shows a store section heading, centred horizontally, with the category name and a count pair
 * from the store controller.
 */
using QuaroRio.Entities;
using QuaroRio.Application.Entities;
using UnityEngine;

namespace QuaroRio.Application.Misc
{

public class DisplayStoreSeparator : Entity
{
	[Header("DisplayStoreSeparator references")]
	public Texts texts;

	protected Item.Category category;
	protected Item.Type type;

	[System.Serializable]
	public struct Texts
	{
		public Text name;
		public Text count;
	}

	protected override void OnCreate()
	{
		base.OnCreate();

		var width = Settings.GetDesignResolutionWidth();
		Node_Position.SetPositionX(this, width / 2);
	}
	
	protected override void OnDestroy()
	{
		base.OnDestroy();
	}

	public virtual void OnUpdateData()
	{
		// Categories other than these five keep whatever name text was set before.
		switch(category)
		{
			case Item.Category.SOCIAL: texts.name.SetText("SOCIAL BALLS"); break;
			case Item.Category.CURRENCY: texts.name.SetText("CURRENCY BALLS"); break;
			case Item.Category.VIDEO: texts.name.SetText("VIDEO BALLS"); break;
			case Item.Category.FLAG: texts.name.SetText("FLAG BALLS"); break;
			case Item.Category.MISSION: texts.name.SetText("CHALLENGE BALLS"); break;
		}

		// The call made with true supplies the first value of the count text, and the plain total
		// supplies the second.
		var unlock = controller.controllers.store.GetItemsCount(type, category, true);
		var count = controller.controllers.store.GetItemsCount(type, category);

		texts.count.SetData(unlock, count);
	}

	/// <summary>
	/// SetType and SetCategory each redraw at once, so setting both redraws twice, and the first
	/// redraw uses the other field's earlier value.
	/// </summary>
	public virtual void SetType(Item.Type type)
	{
		this.type = type;
		OnUpdateData();
	}

	public virtual void SetCategory(Item.Category category)
	{
		this.category = category;
		OnUpdateData();
	}
}

}
