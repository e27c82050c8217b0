/*
 * Lays out a row of store tiles and forwards clear and refresh calls to each of them. On create, a
 * row with more than one tile places the tiles in quarter-width columns, so width 1080 puts their
 * centres at 135, 405, 675 and 945.
 */
using System.Collections.Generic;
using QuaroRio.Application.Entities;
using QuaroRio.Entities;
using UnityEngine;

namespace QuaroRio.Application.Misc
{

public class DisplayStoreRow : Node
{
	public List<DisplayStoreElement> mItem;

	protected override void OnCreate()
	{
		if(mItem.Count > 1)
		{
			var width = Settings.GetDesignResolutionWidth();
			var columnWidth = width / 4;
			var column = 0;

			foreach(DisplayStoreElement element in mItem)
			{
				element.SetPositionX(columnWidth * column + columnWidth / 2);
				column++;
			}
		}
	}

	public void Clear()
	{
		foreach(DisplayStoreElement element in mItem)
		{
			element.Destroy(true);
		}
	}

	public void OnUpdateData()
	{
		foreach(DisplayStoreElement element in mItem)
		{
			element.OnUpdateData();
		}
	}
}

}
