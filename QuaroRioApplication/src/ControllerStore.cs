/*
 * Builds the store catalog and answers questions about it. LoadData fills one Structure with song
 * items, made from the remote song config or the bundled list, and one fixed skin, leaves every
 * ball category empty, resets all items and reports how many songs are unlocked. Every query walks
 * the three-level array from GetTypes in type, category, item order, matching on item type,
 * category, state or action, and returns a count, an item, the selected index or a random index.
 * LoadData must run first: until then GetTypes returns null, the two GetItemsCount overloads that
 * take a state return 0, and every other method that walks the items throws. Items are live
 * objects, so a state change on an item returned by GetItemByIndex shows in every later query.
 */
using System.Collections.Generic;
using System.Linq;
using QuaroRio.Application.Entities;
using QuaroRio.Application.Misc;
using QuaroRio.Core;
using QuaroRio.Platform;
using QuaroRio.Platform.Firebase;
using Beebyte.Obfuscator;

namespace QuaroRio.Application
{
    /// <summary>
    /// Keeps one Structure at a time; each LoadData call replaces it whole, so items handed out
    /// before a reload belong to the discarded catalog and no longer affect the queries.
    /// </summary>
    [Skip]
    public class ControllerStore : Entity
    {
        /// <summary>
        /// Store layout: balls, skins and songs, each made of category arrays of items.
        /// </summary>
        [System.Serializable, Skip]
        public class Structure
        {
            /// <summary>
            /// GetTypes calls GetCategories on each of these three, so it throws
            /// NullReferenceException while any of them is null.
            /// </summary>
            public Balls     balls;
            public Skins     skins;
            public Songs     songs;

            /// <summary>
            /// Gives a three-level array: type, then category, then items; the store loops all walk
            /// it in this order.
            /// </summary>
            public virtual Item[][][] GetTypes()
            {
                // The outer arrays are built fresh on each call, but the category arrays and items
                // inside are the live ones, so a caller that changes an item through this result
                // changes the store itself.
                return new Item[][][]
                {
                    balls.GetCategories(),
                    skins.GetCategories(),
                    songs.GetCategories()
                };

            }

            [System.Serializable, Skip]
            public class Balls
            {
                /// <summary>
                /// Every category starts as an empty array, so the loops can walk a Balls that no
                /// data filled; LoadData creates a new Balls and leaves all five empty.
                /// </summary>
                public Item[] social        = new Item[0];
                public Item[] currency      = new Item[0];
                public Item[] flag          = new Item[0];
                public Item[] video         = new Item[0];
                public Item[] mission       = new Item[0];

                public virtual Item[][] GetCategories()
                {
                    // This order decides which match comes first when several ball categories hold
                    // items of the same type and index, as in GetItemByIndex and GetCurrentIndex.
                    return new Item[][]
                    {
                        social,
                        currency,
                        flag,
                        video,
                        mission
                    };
                }
            }

            [System.Serializable, Skip]
            public class Songs
            {
                /// <summary>
                /// Despite the name, LoadData puts every song here whatever its unlock category, so
                /// the items in this array carry STAGE, VIDEO or NONE, not CURRENCY.
                /// </summary>
                public Item[] currency      = new Item[0];

                public virtual Item[][] GetCategories()
                {
                    return new Item[][]
                    {
                        currency
                    };
                }
            }

            [System.Serializable, Skip]
            public class Skins
            {
                /// <summary>
                /// LoadData puts its single fixed skin in this array.
                /// </summary>
                public Item[] currency      = new Item[0];

                public virtual Item[][] GetCategories()
                {
                    return new Item[][]
                    {
                        currency
                    };
                }
            }
        }

        public ControllerStore()
        {
        }

        /// <summary>
        /// Set only by LoadData; while it is null, GetItemsCount(type, state) and
        /// GetItemsCount(type, category, state) return 0 instead of walking the items.
        /// </summary>
        protected Structure structure;

        /// <summary>
        /// Does not build the catalog; LoadData has to be called separately before any query walks
        /// the items.
        /// </summary>
        protected override void OnStart()
        {
            base.OnStart();
        }

        /// <summary>
        /// Rebuilds the catalog from scratch on each call, so item states set since the previous
        /// call are not carried over to the new items.
        /// </summary>
        public void LoadData()
        {
            // A new Structure has null sub-objects unless its initializers set them, so each one
            // is created here before use.
            structure = new Structure();
            if (structure.skins == null)
            {
                structure.skins = new Structure.Skins();
            }
        
            if (structure.songs == null)
            {
                structure.songs = new Structure.Songs();
            }
            
            if (structure.balls == null)
            {
                structure.balls = new Structure.Balls();
            }

            SongList songList = null;

            // A non-empty remote song config takes priority; otherwise the bundled
            // "structure.songs" JSON is loaded.
            var _dataRemote = Parameters.GetString(Settings.GetSongConfig(), string.Empty);
            if (_dataRemote.Length > 0)
            {
                // This branch also replaces the song controller's levels through LoadSongFromText,
                // so its list and these items share one order; the bundled branch leaves the
                // controller to read the same bundled list by itself on first use.
                songList = controller.controllers.songs.LoadSongFromText(_dataRemote);
                
            }
            else
            {
                // Either branch must give a list whose data is not null, since the loop below
                // reads songList.data without a check.
                songList = Json.Get<SongList>("structure.songs");
            }

            var currencies = new List<Item>();
            // The post-increment gives index the old value and leaves count one ahead, so inside
            // the body count equals index plus one; for the first song index is 0 and count is 1,
            // which is what the check count == 1 below relies on.
            var count = 0;
            // Songs are indexed 0, 1, 2 in list order, so reordering the config changes every
            // song's index.
            foreach(var data in songList.data)
            {
                // price is taken from Value for every song, so a GAME or VIDEO song also carries
                // its stage or video count as its price.
                var currency = new Item
                {
                    index = count++,
                    type = Item.Type.SONG,
                    price = data.Value,
                    category = Item.Category.NONE
                };

                // The unlock type must match "GAME" or "VIDEO" exactly, case included; for these,
                // Value is the stage or video count needed, and for any other type Value stays the
                // price.
                if (data.UnlockType == "GAME")
                {
                    currency.category = Item.Category.STAGE;
                    currency.stage = data.Value;
                }
                else if (data.UnlockType == "VIDEO")
                {
                    currency.category = Item.Category.VIDEO;
                    currency.video = data.Value;
                }

                // For example, UnlockType "GAME" with Value 5 gives category STAGE, stage 5, price
                // 5 and state LOCKED, while UnlockType null keeps category NONE and the state a
                // new Item starts with.
                if (currency.category != Item.Category.NONE)
                {
                    currency.state = Item.State.LOCKED;
                }
                // The first song is always SELECTED, even when it is marked locked, so there is
                // always a song to play.
                if (count == 1)
                {
                    currency.state = Item.State.SELECTED;
                }
                currencies.Add(currency);
            }

            // Replaces the empty array that the new Songs started with.
            structure.songs.currency = currencies.ToArray();

            // A new list is needed here, because the song array above was copied out of the old
            // one by ToArray.
            currencies = new List<Item>();
            //Skins
            // Only one skin exists, fixed at index 2002, selected and with stage 0.
            var item = new Item
            {
                index = 2002,
                type = Item.Type.SKIN,
                state = Item.State.SELECTED,
                action = Item.Action.NONE,
                category = Item.Category.NONE,
                stage = 0
            };
            // The skins array therefore holds exactly this one item, and no skin comes from the
            // song data or any config.
            currencies.Add(item);

            structure.skins.currency = currencies.ToArray();

            // Items are reset after the arrays are rebuilt, so the state set above may be changed
            // by Item.Reset.
            ResetData();

            // Reports the number of unlocked songs, meaning those in NORMAL or SELECTED state.
            TrackCounter.UpdateCounter(CountType.num_songs, GetItemsCount(Item.Type.SONG, true));
        }

        /// <summary>
        /// Shows the skin notification at most once even if several skins match the current level.
        /// </summary>
        public void CheckSkinUnlock()
        {
            // Reads structure directly, so this throws NullReferenceException when called before
            // LoadData.
            foreach(var item in structure.skins.currency)
            {
                // With the one skin LoadData adds, whose stage is 0, this matches only while the
                // level counter is 0.
                if(item.stage == controller.counter.values.level)
                {
                    controller.controllers.notifications.Show(ControllerNotifications.Type.SKIN);
                    break;
                }
            }
        }

        /// <summary>
        /// Calls Reset on each item in type, category, item order; a null category array would
        /// throw here, since unlike some counters this loop has no null check.
        /// </summary>
        public void ResetData()
        {
            foreach (var types in GetTypes())
            {
                foreach (Item[] categories in types)
                {
                    foreach (Item item in categories)
                    {
                        item.Reset();
                    }
                }
            }
        }

        public virtual Item[][][] GetTypes()
        {
            // Returns null before LoadData; the loops that call this without a null check would
            // then throw.
            return structure?.GetTypes();
        }

        /// <summary>
        /// Returns the first item in walk order whose type and index both match, or null; indexes
        /// need to be unique only within a type, so song 0 and a ball with index 0 do not clash.
        /// </summary>
        public virtual Item GetItemByIndex(Item.Type t, int i)
        {
            foreach (var types in GetTypes())
            {
                foreach (Item[] categories in types)
                {
                    foreach (Item item in categories)
                    {
                        if (item.type == t && item.index == i)
                        {
                            return item;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Counts locked items with no action that can be bought now: CURRENCY items, and MISSION
        /// items whose mission index is already passed. When currency is true, the player must also
        /// afford the price. NONE as the type matches every type.
        /// </summary>
        public virtual int GetCurrencyItemsCount(Item.Type t, bool currency = false)
        {
            // Song items built by LoadData are STAGE, VIDEO or NONE and the skin is NONE, so none
            // of the items LoadData builds reach the CURRENCY or MISSION cases below.
            int count = 0;
            foreach (var types in GetTypes())
            {
                foreach (Item[] categories in types)
                {
                    foreach (Item item in categories)
                    {
                        if (t == Item.Type.NONE || item.type == t)
                        {
                            switch (item.action)
                            {
                                case Item.Action.NONE:
                                    {
                                        switch (item.state)
                                        {
                                            case Item.State.LOCKED:
                                                {
                                                    switch (item.category)
                                                    {
                                                        case Item.Category.CURRENCY:
                                                            {
                                                                if (currency)
                                                                {
                                                                    // For example, with a currency counter of 100, an
                                                                    // item priced 100 counts and one priced 101 does
                                                                    // not.
                                                                    if (controller.counter.values.currency >= item.price)
                                                                    {
                                                                        count++;
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    count++;
                                                                }
                                                                break;
                                                            }
                                                        case Item.Category.MISSION:
                                                            {
                                                                // Reached missions are the current index minus one,
                                                                // e.g. at mission 5 items needing 4 or fewer
                                                                // qualify.
                                                                if (item.missions <= controller.controllers.mission.GetCurrentMissionIndex() - 1)
                                                                {
                                                                    if (currency)
                                                                    {
                                                                        if (controller.counter.values.currency >= item.price)
                                                                        {
                                                                            count++;
                                                                        }
                                                                    }
                                                                    else
                                                                    {
                                                                        count++;
                                                                    }
                                                                }
                                                                break;
                                                            }
                                                    }
                                                    break;
                                                }
                                        }
                                        break;
                                    }
                            }
                        }
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Counts every item of every type with no filter; with no ball items added, this is the
        /// number of songs plus one for the skin.
        /// </summary>
        public virtual int GetItemsCount()
        {
            int count = 0;

            foreach (var types in GetTypes())
            {
                foreach (Item[] categories in types)
                {
                    foreach (Item item in categories)
                    {
                       count++;
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Counts items of the type in any category and state; unlike the overloads below, it has
        /// no null check on category arrays.
        /// </summary>
        public virtual int GetItemsCount(Item.Type t)
        {
            int count = 0;
            foreach (var types in GetTypes())
            {
                foreach (Item[] categories in types)
                {
                    foreach (Item item in categories)
                    {
                        if (item.type == t)
                        {
                            count++;
                        }
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Skips null category arrays but not a null structure, so it still throws before LoadData.
        /// </summary>
        public virtual int GetItemsCount(Item.Type t, Item.Category c)
        {
            int count = 0;
            foreach (var types in GetTypes())
            {
                foreach (Item[] categories in types)
                {
                    if (categories != null)
                        foreach (Item item in categories)
                        {
                            if (item.type == t && item.category == c)
                            {
                                count++;
                            }
                        }
                }
            }
            return count;
        }

        /// <summary>
        /// state true counts NORMAL or SELECTED items, and false counts LOCKED ones; items in any
        /// other state fall in neither.
        /// </summary>
        public virtual int GetItemsCount(Item.Type t, bool state)
        {
            int count = 0;
            // This guard turns the call from TrackCounter inside LoadData, and any earlier call,
            // into a plain count rather than a throw.
            if (structure == null)
            {
                return 0;
            }
            foreach (var types in GetTypes())
            {
                foreach (Item[] categories in types)
                {
                    if(categories != null)
                    foreach (Item item in categories)
                    {
                        if (item.type == t)
                        {
                            if (state)
                            {
                                switch (item.state)
                                {
                                        case Item.State.NORMAL:
                                        case Item.State.SELECTED:
                                        {
                                            count++;
                                            break;
                                        }
                                }
                            }
                            else
                            {
                                if (item.state == Item.State.LOCKED)
                                {
                                    count++;
                                }
                            }
                        }
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// state true counts NORMAL or SELECTED items of the type in the category, and false counts
        /// LOCKED ones; for example, GetItemsCount(SONG, STAGE, false) counts GAME songs that are
        /// still LOCKED after Reset.
        /// </summary>
        public virtual int GetItemsCount(Item.Type t, Item.Category c, bool state)
        {
            int count = 0;
            if (structure == null)
            {
                return 0;
            }
            foreach (var types in GetTypes())
            {
                foreach (Item[] categories in types)
                {
                    if (categories != null)
                        foreach (Item item in categories)
                        {
                            if (item.type == t)
                            {
                                if (state)
                                {
                                    if (item.category == c)
                                    {
                                        switch (item.state)
                                        {
                                            case Item.State.NORMAL:
                                            case Item.State.SELECTED:
                                                {
                                                    count++;
                                                    break;
                                                }
                                        }
                                    }
                                }
                                else
                                {
                                    if (item.category == c && item.state == Item.State.LOCKED)
                                    {
                                        count++;
                                    }
                                }
                            }
                        }
                }
            }
            return count;
        }

        /// <summary>
        /// Returns 0 when no item of the type is selected, which can't be told apart from a real
        /// index 0.
        /// </summary>
        public virtual int GetCurrentIndex(Item.Type t)
        {
            // Returns the index of the first SELECTED item of the type in walk order; when several
            // are selected, the later ones are never reached.
            foreach (var types in GetTypes())
            {
                foreach (Item[] categories in types)
                {
                    if (categories != null)
                        foreach (Item item in categories)
                        {
                            if (item.type == t && item.state == Item.State.SELECTED)
                            {
                                return item.index;
                            }
                        }
                }
            }
            return 0;
        }

        /// <summary>
        /// state true picks an unlocked item; false picks a locked CURRENCY or FLAG item with no
        /// action. RANDOM-action items are never picked.
        /// </summary>
        public virtual int GetRandomIndex(Item.Type type, bool state = false)
        {
            var indexes = new List<int>();
            var unlocks = new List<int>();//Currency hoac flag
            foreach (var types in GetTypes())
            {
                foreach (Item[] categories in types)
                {
                    foreach (Item item in categories)
                    {
                        if(item.type == type)
                        {
                            // RANDOM-action items are dropped before the state switch, so they
                            // reach neither list whatever their state.
                            if (item.action != Item.Action.RANDOM)
                            {
                                switch (item.state)
                                {
                                    case Item.State.SELECTED:
                                    case Item.State.NORMAL:
                                        {
                                            indexes.Add(item.index);
                                            break;
                                        }
                                    case Item.State.LOCKED:
                                        {
                                                // Only locked items with action NONE can become
                                                // unlock candidates; items with any other action
                                                // stay out of both lists.
                                                switch (item.action)
                                                {
                                                    case Item.Action.NONE:
                                                        {
                                                            switch (item.category)
                                                            {
                                                                case Item.Category.CURRENCY:
                                                                case Item.Category.FLAG:
                                                                {
                                                                    unlocks.Add(item.index);
                                                                    break;
                                                                }
                                                            }
                                                            break;
                                                        }
                                                }
                                            break;
                                        }
                                }
                            }
                        }
                    }
                }
            }
            if (state)
            {
                // A single candidate is returned without calling Math.Random; otherwise the upper
                // bound passed is Count - 1, the last valid list index.
                if (indexes.Count == 1)
                {
                    return indexes[0];
                }
                // With no entry this throws.
                return indexes[Math.Random(0, indexes.Count - 1)];
            }
            else
            {
                if (unlocks.Count == 1)
                {
                    return unlocks[0];
                }
                // Indexing an empty List throws whatever Math.Random returns, so with no locked
                // CURRENCY or FLAG item of the type this throws too.
                return unlocks[Math.Random(0, unlocks.Count - 1)];
            }
        }

        /// <summary>
        /// Index 0 is always among the candidates for state true, so an index is returned even with
        /// no NORMAL items.
        /// </summary>
        public virtual int GetRandomIndex(Item.Category category, bool state)
        {
            var indexes = new List<int>();
            var unlocks = new List<int>();
            // 0 is added once before the walk, so a NORMAL item in the category with index 0
            // appears twice in the list; a SELECTED item is never a candidate except through this
            // fixed 0.
            indexes.Add(0);

            foreach (var types in GetTypes())
            {
                foreach (Item[] categories in types)
                {
                    foreach (Item item in categories)
                    {
                        // The walk ignores type, so items of every type in the category go into
                        // one list, and a song with index 3 and a ball with index 3 give the same
                        // number.
                        if (item.category == category)
                        {
                            switch (item.state)
                            {
                                case Item.State.NORMAL:
                                {
                                    indexes.Add(item.index);
                                    break;
                                }
                                case Item.State.LOCKED:
                                {
                                    unlocks.Add(item.index);
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            if (state)
            {
                return indexes[Math.Random(0, indexes.Count-1)];
            }
            // Throws when no item in the category is locked.
            return unlocks[Math.Random(0, unlocks.Count-1)];

        }
    }

}
