/*
 * Keeps a list of circuit line nodes and lazily caches two Transform arrays built from it: every
 * node's transform in list order, and only the transforms of nodes flagged as part of the
 * line-render path. Each mutating method sets one shared dirty flag. ControlPath, LineRendererPath
 * and SettingsList check that flag, rebuild both arrays once and clear it, so a mutation followed
 * by any of those reads gives fresh arrays. Insert also subscribes SetDirty to the inserted node's
 * event, which lets that node mark the list dirty itself. nodeCount is refreshed only by Add,
 * Remove, RemoveAt and Insert, while Count() always reads the list directly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RouteCreator
{
    public class CircuitLineNodeCustomList<T> : ICustomArrayProvidable<T>
        where T : INodeType
    {
        private int _nodeCount;
        private bool _isDirty;
        private FreeRouteNode.Settings[] _freeRouteNodeSettings;

        private Transform[] _controlPath;
        private Transform[] _lineRendererPath;

        public CircuitLineNodeCustomList()
        {
            _list = new List<T>();
            // The list is empty here, so this is a zero-length array. _isDirty stays false and
            // _lineRendererPath is left unassigned, so LineRendererPath returns null until the
            // first mutation.
            _controlPath = new Transform[_list.Where(nodes => nodes.IsPartOfLineRenderPath).Count()];
        }
         
        public CircuitLineNodeCustomList(List<T> listArgument)
        {
            // The caller's list object is stored as is, so later changes made through either
            // reference are shared. It is marked dirty so the first path read builds both arrays.
            _list = listArgument;
            _isDirty = true;
        }

        public List<T> _list { get; private set; }
        public int nodeCount
        {
            get { return _nodeCount; }
        }
        public bool IsPartOfLineRenderPath { get; }

        private void UpdateNodeCount()
        {
            _nodeCount = _list.Count();
        }

        public void Add(T item)
        {
            _list.Add(item);
            _isDirty = true;
            UpdateNodeCount();
        }

        public void Remove(T item)
        {
            _list.Remove(item);
            _isDirty = true;
            UpdateNodeCount();
        }

        public void RemoveAt(int i)
        {
            _list.RemoveAt(i);
            _isDirty = true;
            UpdateNodeCount();
        }

        public bool Contains(T item)
        {
            return _list.Contains(item);
        }

        public int Count()
        {
            return _list.Count;
        }

        public T this[int index]
        {
            get { return _list[index]; }
            set { _list[index] = value; _isDirty = true; }
        }

        /// <summary>
        /// Clear sets the dirty flag, so the cached paths are rebuilt on the next read.
        /// </summary>
        public void Clear()
        {
            _list.Clear();
            _isDirty = true;
        }

        public void Update(List<T> list)
        {
            _list = list;
            _isDirty = true;
        }

        public void RemoveAll(Predicate<T> predicate)
        {
            _list.RemoveAll(predicate);
            _isDirty = true;
        }

        public T Find(Predicate<T> predicate)
        {
            return _list.Find(predicate);
        }

        public void Insert(int index, T item)
        {
            // Only Insert hooks SetDirty to the node's event. Nodes added with Add or replaced
            // through the indexer are not subscribed.
            item.OnNodeToRendererPathEvent += SetDirty;
            _list.Insert(index, item);
            _isDirty = true;
            UpdateNodeCount();
        }

        public void ForEach(Action<T> action)
        {
            _list.ForEach(action);
        }

        public bool NodesInserted()
        {
            // True when at least one node is excluded from the line-render path.
            return _list.Count(node => !node.IsPartOfLineRenderPath) > 0;
        }

        public void SetDirty()
        {
            _isDirty = true;
        }

        /// <summary>
        /// Both arrays are rebuilt together and the first allocation of each is replaced at once.
        /// Example: nodes A (in path), B (not), C (in path) give control path [A, B, C] and
        /// line-renderer path [A, C].
        /// </summary>
        private void UpdateArrays()
        {
            _controlPath = new Transform[_list.Count()];
            _controlPath = _list.Select(node => node.Transform).ToArray();

            _lineRendererPath = new Transform[_list.Where(node => node.IsPartOfLineRenderPath).Count()];
            _lineRendererPath =
                _list.Where(node => node.IsPartOfLineRenderPath).Select(node => node.Transform).ToArray();
        }

        private Transform[] GetControlPath()
        {
            // The flag is shared with GetLineRendererPath and SettingsList. Whichever reads first
            // rebuilds both arrays and clears it, so the others then return the cached arrays
            // without a rebuild.
            if (_isDirty)
            {
                UpdateArrays();
                _isDirty = false;
            }
            return _controlPath;
        }

        public Transform[] ControlPath
        {
            get { return GetControlPath(); }
        }

        private Transform[] GetLineRendererPath()
        {
            if (_isDirty)
            {
                UpdateArrays();
                _isDirty = false;
            }
            return _lineRendererPath;
        }

        public Transform[] LineRendererPath
        {
            get { return GetLineRendererPath(); }
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        /// <summary>
        /// Refreshes the cached arrays if dirty, then returns a new list holding each node's
        /// Settings object in list order.
        /// </summary>
        public List<Settings> SettingsList()
        {
            if (_isDirty)
            {
                UpdateArrays();
                _isDirty = false;
            }
            return _list.Select(item => item.Settings).ToList();
        }
    }
}
