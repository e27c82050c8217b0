namespace QuaroRio.Platform
{
	/// <summary>
	/// The tracked counters (TrackCounter). The names are the saved keys.
	/// </summary>
	public enum CountType
	{
		session, pro_bad_imp, pro_bad_click, pro_fad_imp, pro_fad_click, pro_fad_finish,
		pro_rad_imp, pro_rad_click, pro_rad_finish, pro_song_start, pro_song_end,
		song_buy, lvl, iapltv, num_songs
	}

	/// <summary>
	/// User property keys; the name is the key sent.
	/// </summary>
	public enum UserKey
	{
		uid, session, screen, play_time, ab,
		bannerads_show, bannerads_click, fullads_show, fullads_click, fullads_finish,
		videoads_show, videoads_click, videoads_finish, song_start, song_end,
		cown, ccol, session_duration, song_buy, lvl, iapltv, appsflyer_id
	}

	/// <summary>
	/// Ad events; the name is the event sent.
	/// </summary>
	public enum AdsEvent
	{
		bannerads_click, bannerads_load_failed, bannerads_show,
		fullads_click, fullads_enter, fullads_finish, fullads_load, fullads_load_failed, fullads_retry, fullads_show,
		videoads_click, videoads_enter, videoads_finish, videoads_retry, videoads_show, videoads_show_failed
	}

	public enum ItemEvent { }

	public enum FireEvent { LevelStart, LevelFinish }

	public enum SongFireEvent { }

	public enum TrackType { FIREBASE, UNITY }

	public enum CurrencyIncomeType { Freebie }

	/// <summary>
	/// What a rewarded video pays for; sent with the video events.
	/// </summary>
	public enum RewardType { NONE, REVIVE }
}
