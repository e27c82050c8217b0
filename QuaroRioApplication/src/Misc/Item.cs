using System;

namespace QuaroRio.Application.Misc
{

/// <summary>
/// A store item: a ball, a skin or a song. What the player changes (its state and the videos still
/// to watch) is saved under its type and index, and Reset brings it back over the defaults.
/// </summary>
[Serializable]
public class Item
{
	/// <summary>
	/// Tab index plus one, so NONE (every type) comes first.
	/// </summary>
	public enum Type
	{
		NONE,
		BALL,
		SKIN,
		SONG
	}

	/// <summary>
	/// Ball categories in the order of the store's category arrays, from 1.
	/// </summary>
	public enum Category
	{
		NONE,
		SOCIAL,
		CURRENCY,
		FLAG,
		VIDEO,
		MISSION,
		STAGE
	}

	/// <summary>
	/// NORMAL comes first: an item is owned unless it is made LOCKED.
	/// </summary>
	public enum State
	{
		NORMAL,
		LOCKED,
		SELECTED
	}

	public enum Action
	{
		NONE,
		RANDOM,
		FACEBOOK,
		TWITTER,
		INSTAGRAM,
		YOUTUBE
	}

	public int index;
	public Type type;
	public State state;
	public Action action;
	public Category category;
	public int price;
	public int stage;
	public int video;
	public int missions;
	public int update;

	public virtual void Reset()
	{
		if(Storage.HasKey(GetKey("state"))) state = (State)Storage.GetInt(GetKey("state"));
		if(Storage.HasKey(GetKey("video"))) video = Storage.GetInt(GetKey("video"));
	}

	public virtual void Save()
	{
		Write();
		Storage.Save();
	}

	/// <summary>
	/// Selecting an item puts the selected one of its type back to NORMAL. save false leaves the
	/// write to disk to the caller's next Storage save.
	/// </summary>
	public virtual void ChangeState(Controller controller, State state, bool save = true)
	{
		if(state == State.SELECTED)
		{
			foreach(var types in controller.controllers.store.GetTypes())
			{
				foreach(Item[] categories in types)
				{
					foreach(Item item in categories)
					{
						if(item != this && item.type == type && item.state == State.SELECTED)
						{
							item.state = State.NORMAL;
							item.Write();
						}
					}
				}
			}
		}

		this.state = state;
		Write();

		if(save) Storage.Save();
	}

	protected virtual void Write()
	{
		Storage.SetInt(GetKey("state"), (int)state);
		Storage.SetInt(GetKey("video"), video);
	}

	protected virtual string GetKey(string name)
	{
		return "item." + type + "." + index + "." + name;
	}
}

}
