using QuaroRio.Entities;
using QuaroRio.Application.Entities;
using UnityEngine;

namespace QuaroRio.Application.Misc
{

/// <summary>
/// One slot of the prize wheel: the reward it pays (type) and the amount of coins (parameter).
/// </summary>
public class DisplayWheelElement : Entity
{
	[Header("DisplayWheelElement settings")]
	public DisplayWheel.Type type;
	public int parameter;
	[Header("DisplayWheelElement references")]
	public Text text;
	public Node icon;

	protected override void OnCreate()
	{
		base.OnCreate();

		UpdateStates();
	}

	/// <summary>
	/// A ball or plate slot pays coins for good once nothing of its kind is left to unlock, since
	/// the random unlock needs a locked item to pick. Coin slots show their amount, the others their
	/// icon.
	/// </summary>
	public virtual void UpdateStates()
	{
		if(type == DisplayWheel.Type.BALL && controller.controllers.store.GetCurrencyItemsCount(Item.Type.BALL) == 0 || type == DisplayWheel.Type.PLATE && controller.controllers.store.GetCurrencyItemsCount(Item.Type.SKIN) == 0)
		{
			type = DisplayWheel.Type.CURRENCY;
		}

		if(type == DisplayWheel.Type.CURRENCY)
		{
			icon.Destroy();
			text.Create();
			text.SetData(parameter);
		}
		else
		{
			text.Destroy();
			icon.Create();
		}
	}
}

}
