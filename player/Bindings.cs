/*
 * Connects each button that the scene builds to the screen or popup method it triggers, by adding
 * that method as a listener on the button's action. Scene calls Bind once, after every serialized
 * field is filled and before the root is activated, so every button read here already exists.
 * Buttons that have no field of their own are looked up by their child path under the game screen
 * or the store.
 */
using QuaroRio.Application;
using Button = QuaroRio.Entities.Button;

namespace QuaroRio.Player
{
	/// <summary>
	/// The click wiring of the scene: each button's action runs the handler it belongs to. Buttons
	/// that handle their own clicks (store and skin elements, promotion days, present, socials,
	/// switches, application) have their behaviour in their class; the socials and switches also
	/// run the screen handler below.
	/// </summary>
	public static class Bindings
	{
		/// <summary>
		/// c must already be filled, since every screen, popup and button is read from it here.
		/// </summary>
		public static void Bind(Controller c)
		{
			var s = c.screens;
			var p = c.popups;
			// Transform.Find returns null for a missing path, so these child names must match the
			// ones Scene gives them.
			var game = s.game.transform;

			On(s.menu.buttons.start, s.menu.OnStart);
			On(s.menu.buttons.rate, s.menu.OnRate);
			On(s.menu.buttons.store, () => s.menu.OnStore());
			On(s.menu.buttons.more, s.menu.OnMore);
			On(s.menu.buttons.facebook, s.menu.OnFacebook);
			On(s.menu.buttons.twitter, s.menu.OnTwitter);
			On(s.menu.buttons.instagram, s.menu.OnInstagram);

			On(s.game.buttons.more, s.game.ShowSetting);
			On(s.game.buttons.noads, s.game.OnAd);
			On(s.game.buttons.store, s.game.OnStore);
			On(s.game.buttons.sound, s.game.OnSound);
			On(s.game.buttons.restore, s.game.OnRestore);
			On(s.game.buttons.services, s.game.OnServices);
			On(s.game.buttons.policy, s.game.OnPrivacyPolicy);
			// The game screen has no field for pause, so the button is found by the name Scene
			// creates it under.
			On(game.Find("pause").GetComponent<Button>(), () => s.game.OnPause());
			// The menu steps aside first, as for its own store and more buttons.
			On(game.Find("mainMenu/wheel").GetComponent<Button>(), () => s.menu.Hide(() => c.ChangeState(Controller.State.WHEEL)));
			On(game.Find("mainMenu/capture").GetComponent<Button>(), () => s.menu.Hide(() => c.ChangeState(Controller.State.CAPTURE)));

			On(s.prepare.buttons.more, s.prepare.ShowSetting);
			On(s.prepare.buttons.store, s.prepare.OnStore);

			On(s.finish.buttons.close, s.finish.OnClose);
			On(s.revive.buttons.action, s.revive.OnAction);
			On(s.revive.buttons.close, s.revive.OnClose);

			On(s.store.buttons.close, s.store.OnClose);
			// The store has no field for its video button, so it is found by the name Scene gives
			// it.
			On(s.store.transform.Find("video").GetComponent<Button>(), s.store.OnVideo);
			for (int i = 0; i < s.store.tabs.Length; i++)
			{
				// Each lambda captures its own copy; capturing i instead would make all three tabs
				// call OnSelectTab(3).
				int tab = i;
				On(s.store.tabs[i].button, () => s.store.OnSelectTab(tab));
			}

			On(s.more.buttons.facebook, s.more.OnFacebook);
			On(s.more.buttons.twitter, s.more.OnTwitter);
			On(s.more.buttons.instagram, s.more.OnInstagram);
			On(s.more.buttons.services, s.more.OnServices);
			On(s.more.buttons.restore, s.more.OnRestore);
			On(s.more.buttons.ad, s.more.OnAd);
			On(s.more.buttons.rate, s.more.OnRate);
			On(s.more.buttons.close, s.more.OnClose);
			On(s.more.buttons.sound, s.more.OnSound);
			On(s.more.buttons.music, s.more.OnMusic);
			On(s.more.buttons.vibration, s.more.OnVibration);

			On(s.wheel.buttons.close, s.wheel.OnClose);
			On(s.wheel.buttons.action1, s.wheel.OnAction1);
			On(s.wheel.buttons.action2, s.wheel.OnAction2);

			On(s.capture.buttons.action, s.capture.OnAction);
			On(s.capture.buttons.close, s.capture.OnClose);

			On(s.promotion.buttons.close, s.promotion.OnClose);

			On(p.pause.buttons.resume, p.pause.OnClose);
			On(p.pause.buttons.restart, p.pause.OnRestart);
			On(p.currency.mission.buttons.close, p.currency.mission.OnClose);
			On(p.currency.present.buttons.action, p.currency.present.OnAction);
			On(p.currency.present.buttons.close, p.currency.present.OnClose);
			On(p.unlock.index.buttons.close, p.unlock.index.OnClose);
			On(p.unlock.random.buttons.close, p.unlock.random.OnClose);
			On(p.unlock.skin.buttons.close, p.unlock.skin.OnClose);

			// true includes inactive objects, as the mission popup's display is created inactive.
			foreach (var missions in c.GetComponentsInChildren<QuaroRio.Application.Misc.DisplayMissions>(true))
				On(missions.buttons.skip, missions.OnSkip);
		}

		static void On(Button button, System.Action handler)
		{
			// Every binding goes through here, and listeners are only added, never removed.
			button.action.AddListener(handler);
		}
	}
}
