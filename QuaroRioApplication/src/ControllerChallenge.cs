/*
 * Builds the level layout into levelData.levels from the map_data parameter, or from the built-in
 * default string when that parameter is absent. The text is split three ways: '|' separates
 * segments, ';' separates items within a segment, and ',' separates an item's three fields, which
 * are count, ids and rotate. GetLevelData only hands back levelData, so buildLevelData must run
 * before its levels are filled.
 */
using System.Collections.Generic;
using QuaroRio;
using QuaroRio.Platform;
using QuaroRio.Platform.Firebase;
using UnityEngine;

namespace QuaroRio.Application {
    public class ControllerChallenge : Entities.Entity
    {
        public LevelData levelData;
        /// <summary>
        /// Fallback layout of eight segments, used when map_data gives no value.
        /// </summary>
        const string dataDefault =
            "10,0,10; 1,4,0; 15,0,10; 1,4,0|15,0,10; 1,4+7,0; 20,1,15 ;1,4+7+9,0; 15,0,10; 1,4,0|15,0+1,10; 1,4+7,0; 25,1+2,15 ;1,4+7+9,0; 15,0,10; 1,4,0|15,0+1+2,10; 1,4+7,0; 30,1+2+3,15 ;1,4+7+9,0; 20,4,15 ;1,4+7+9,0|15,0+1+2,10; 1,4+7,0; 30,1+2+3,15 ;1,4+7+9,0; 20,4,15 ;1,4+7+9,0; 20,5,15|25,0+1+2+3,10; 1,4+7,0; 30,1+2+3,15 ;2,4+7+9,0; 20,4,15 ;1,4+7+9,0; 20,5,15; 1,4+7+9+10,0|25,0+1+2+3+4,10; 1,4+7,0; 30,1+2+3,15 ;1,4+7+9,0; 20,4,15 ;1,4+7+9,0; 20,5,15; 1,4+7+9+10,0|25,0+1+2+3+4,10; 1,4+7,0; 30,1+2+3,15 ;1,4+7+9,0; 20,4,15 ;1,4+7+9,0; 20,5,15; 2,4+7+9+10,0; 20,0+1+2+3+4,10; 1,4+7,0 ;20,0+1+2+3+4,10; 2,4+7,0";

        public ControllerChallenge() { }

        public LevelData GetLevelData() { return levelData; }

        protected override void OnStart() { }

        public void buildLevelData(){
                    // The list is replaced, not appended to, so calling this again rebuilds the
                    // levels from scratch.
                    levelData.levels =new List<LevelSegment>();
                    var _data = Parameters.GetString("map_data", dataDefault);

                    var levels = _data.TrimSplit('|');
                    for (int i = 0; i < levels.Length; i++) {
                        var levelSegment = new LevelSegment();
                        levelSegment.segmentItems=new List<SegmentItem>();

                        var items = levels[i].TrimSplit(';');
                        for (int j = 0; j < items.Length; j++)
                        {
                            var item = new SegmentItem();
                            var _data_item = items[j].TrimSplit(',');
                            if (_data_item.Length == 3)
                            {
                                item.count = _data_item[0].ToInt();
                                // totalCount sums the counts of the segment's parsed items; the
                                // first default segment gives 10+1+15+1 = 27.
                                levelSegment.totalCount += item.count;

                                item.ids = new List<int>();
                                //Kiem tra range
                                var _ids = _data_item[1].TrimSplit('-');
                                var _ids_list = _data_item[1].TrimSplit('+');
                                // A two-part split on '-' is read as an inclusive range and is
                                // checked before the '+' list, so "3-5" gives ids 3, 4 and 5; if
                                // from is greater than to, no id is added.
                                if (_ids.Length == 2)
                                {
                                    var from = _ids[0].ToInt();
                                    var to = _ids[1].ToInt();
                                    for (int id = from; id <= to; id++)
                                    {
                                        item.ids.Add(id);
                                    }
                                }
                                else if (_ids_list.Length > 0)
                                {
                                    // Each '+' part is one id, so "4+7+9" gives ids 4, 7 and 9.
                                    foreach (var s in _ids_list)
                                    {
                                        item.ids.Add(s.ToInt());
                                    }
                                }
                                else
                                {
                                    item.ids.Add(_data_item[1].ToInt());
                                }
                                // The third field is stored as rotate; for example "20,1,15" gives
                                // count 20, ids [1] and rotate 15.
                                item.rotate = _data_item[2].ToInt();
                                levelSegment.segmentItems.Add(item);
                            }
                            else
                            {
                                // An item that does not have exactly three fields is logged and
                                // dropped, but the segment is still added with its other items and
                                // their count.
                                Debug.Log("Looix roi ");
                            }
                        }
                        levelData.levels.Add(levelSegment);
                    }


        }
    }
}
