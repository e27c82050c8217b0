/*
 * Plain data holders: a DataItem lists RowItem rows, each pairing a row type and category with
 * Misc.Item entries.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using DG.Tweening;

namespace QuaroRio.Application.Screens
{
    public class RowItem
    {
        public RowItemType type;
        public Misc.Item.Category catagory;
        /// <summary>
        /// Starts empty rather than null, so callers can add items without a null check.
        /// </summary>
        public List<Misc.Item> items = new List<Misc.Item>();
    }

    public class DataItem
    {
        public List<RowItem> items = new List<RowItem>();
    }
}
