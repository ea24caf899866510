using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RouteCreator
{
    /// <summary>
    /// Ordered node list of one free route that caches two Transform arrays: every node (the
    /// control path), and only the nodes drawn by the line renderer. Mutations set a dirty flag so
    /// the arrays are rebuilt on the next read.
    /// </summary>
    public class FreeRouteNodeCustomList : ICustomArrayProvidable, IEnumerable<FreeRouteNode>
    {
        private readonly List<FreeRouteNode> _list = new List<FreeRouteNode>();
        private bool _isDirty = true;
        private Transform[] _controlPath = new Transform[0];
        private Transform[] _lineRendererPath = new Transform[0];

        public int NodeCount
        {
            get { return _list.Count; }
        }

        public int Count()
        {
            return _list.Count;
        }

        public FreeRouteNode this[int index]
        {
            get { return _list[index]; }
            set { _list[index] = value; _isDirty = true; }
        }

        public void Add(FreeRouteNode item)
        {
            _list.Add(item);
            _isDirty = true;
        }

        public void Insert(int index, FreeRouteNode item)
        {
            _list.Insert(index, item);
            _isDirty = true;
        }

        public void Remove(FreeRouteNode item)
        {
            _list.Remove(item);
            _isDirty = true;
        }

        public void Clear()
        {
            _list.Clear();
            _isDirty = true;
        }

        public FreeRouteNode Find(Predicate<FreeRouteNode> predicate)
        {
            return _list.Find(predicate);
        }

        public void ForEach(Action<FreeRouteNode> action)
        {
            _list.ForEach(action);
        }

        /// <summary>
        /// True when at least one node is left out of the line renderer path.
        /// </summary>
        public bool NodesInserted()
        {
            return _list.Any(node => !node.IsPartOfLineRenderPath);
        }

        public void SetDirty()
        {
            _isDirty = true;
        }

        private void UpdateArrays()
        {
            if (!_isDirty)
            {
                return;
            }
            _controlPath = _list.Select(node => node.transform).ToArray();
            _lineRendererPath = _list.Where(node => node.IsPartOfLineRenderPath).Select(node => node.transform).ToArray();
            _isDirty = false;
        }

        public Transform[] ControlPath
        {
            get { UpdateArrays(); return _controlPath; }
        }

        public Transform[] LineRendererPath
        {
            get { UpdateArrays(); return _lineRendererPath; }
        }

        public IEnumerable<FreeRouteNode.Settings> NodeSettings
        {
            get { return _list.Select(node => node.GetSettings); }
        }

        public IEnumerator<FreeRouteNode> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
    }
}
