// Stand-in for the UI Widgets asset's list views, observable list, autocomplete, tree node and color events (plus the sample types src names): data is kept, nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UIWidgets
{
    public class ObservableList<T> : List<T>
    {
        private Comparison<T> comparison;
        public ObservableList(bool observeItems = true) { }
        public ObservableList(IEnumerable<T> items, bool observeItems = true) : base(items) { }
        public Comparison<T> Comparison { get => comparison; set { comparison = value; if (value != null) Sort(value); } }
    }

    [Serializable] public struct ColorHSV { public int H, S, V, A; }
    [Serializable] public class ColorRGBChangedEvent : UnityEvent<Color32> { }
    [Serializable] public class ColorHSVChangedEvent : UnityEvent<ColorHSV> { }
    [Serializable] public class ColorAlphaChangedEvent : UnityEvent<byte> { }

    public class TreeNode<TItem>
    {
    }

    public class ListViewItem : MonoBehaviour
    {
        public int Index = -1;
        public MonoBehaviour Owner;
        public virtual Graphic[] GraphicsForeground => new Graphic[0];
    }

    public class ListViewCustom<TComponent, TItem> : MonoBehaviour where TComponent : ListViewItem
    {
        private ObservableList<TItem> dataSource = new ObservableList<TItem>();
        public ObservableList<TItem> DataSource { get => dataSource; set => dataSource = value ?? new ObservableList<TItem>(); }
        public virtual void Init() { }
        /// <summary>
        /// Empty here; the UI Widgets list view marks the item at index as selected.
        /// </summary>
        public void Select(int index) { }
        public void UpdateItems() { }
    }

    public abstract class AutocompleteCustom<TValue, TListViewComponent, TListView> : MonoBehaviour
        where TListViewComponent : ListViewItem
        where TListView : ListViewCustom<TListViewComponent, TValue>
    {
        public InputField InputField;
        public bool CaseSensitive;
        public abstract bool Contains(TValue value);
        public abstract bool Startswith(TValue value);
        protected abstract string GetStringValue(TValue value);
    }
}

namespace UIWidgetsSamples
{
    public class TreeViewSampleComponent : MonoBehaviour { }
    public class ChatLine { }
}

namespace UIWidgetsSamples.Shops
{
    public class Item { }
}
