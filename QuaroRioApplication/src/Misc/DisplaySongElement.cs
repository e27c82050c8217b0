/*
 * Fills the song entry on a store item. It hides the icon and level tile, then sets the title from
 * the song at item.index. A locked item then shows either its stage number or a prompt to watch
 * videos. Any other state shows the icon instead.
 */
using UnityEngine;
using QuaroRio.Entities;
using QuaroRio.Application.Entities;
using DG.Tweening;

namespace QuaroRio.Application.Misc
{

public class DisplaySongElement : Entity
{
	public Text title;
	public Text levelTile;
	public Node icon;

	public DisplaySongElement()
	{
	}

	public void Create(Item item)
	{
		Create();
		icon.Destroy(true);
		levelTile.Destroy(true);
		title.Create(true);

		var song = controller.controllers.songs.levels[item.index];
		title.SetData(song.title);

		switch(item.state)
		{
			case Item.State.LOCKED:
			switch(item.category)
			{
				case Item.Category.STAGE:
				levelTile.Create(true);
				levelTile.SetData(item.stage);
				break;

				case Item.Category.VIDEO:
				levelTile.Create(true);

				// The singular and plural prompts differ only in the word; a count of 0 or less
				// leaves the tile shown with no text set here.
				if(item.video == 1)
				{
					levelTile.SetText("Watch " + item.video + " video to Unlock");
				}
				else if(item.video > 1)
				{
					levelTile.SetText("Watch " + item.video + " videos to Unlock");
				}
				break;
			}

			break;

			default: icon.Create(true); break;
		}
	}
}

}
