/*
 * A Dictionary whose values are created on demand by a factory delegate and passed to an optional
 * dispose delegate when removed. GetAt creates missing entries; the inherited indexer does not,
 * and reading a missing key through it throws KeyNotFoundException. Removal goes through Clear or
 * ClearWhere, and the hidden Add and Remove overloads throw. They are hidden with new, so the
 * hiding holds only when the object is used through its AutoDictionary type; through a Dictionary
 * reference the base methods run.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;

using System;
using System.Collections.Generic;

namespace EvdeRen.Droid
{
    public class AutoDictionary<TKey, T> : Dictionary<TKey, T>
    {
        public delegate T CreateNewItemDelegate(TKey key);
        public delegate void DisposeItemDelegate(TKey key, T item);

        private DisposeItemDelegate _disposeItem;
        private CreateNewItemDelegate _createNewItem;

        public AutoDictionary(CreateNewItemDelegate createNewItem, DisposeItemDelegate disposeItem = null)
        {
            _createNewItem = createNewItem;
            _disposeItem = disposeItem;
        }

        /// <summary>
        /// Calls the factory once per missing key: the first GetAt(k) stores createNewItem(k), and
        /// later calls return that stored value. base.Add is used because this class's own Add
        /// throws.
        /// </summary>
        public T GetAt(TKey key)
        {
            if (!ContainsKey(key))
            {
                base.Add(key, _createNewItem(key));
            }

            return this[key];
        }

        /// <summary>
        /// Passes every value to the dispose delegate before emptying; without that delegate this
        /// is a plain clear.
        /// </summary>
        public new void Clear()
        {
            if (_disposeItem != null)
            {
                foreach (var pair in this)
                {
                    _disposeItem(pair.Key, pair.Value);
                }
            }

            base.Clear();
        }

        public void ClearWhere(Predicate<TKey> condition)
        {
            // Keys are collected first because removing entries while enumerating Keys would
            // invalidate the enumerator.
            var keysToRemove = new List<TKey>();
            foreach (var key in this.Keys)
            {
                if (condition(key))
                {
                    keysToRemove.Add(key);
                }
            }

            foreach (var key in keysToRemove)
            {
                if (_disposeItem != null)
                {
                    _disposeItem(key, this[key]);
                }
                base.Remove(key);
            }
        }

        public new void Add(KeyValuePair<TKey, T> item)
        {
            throw new Exception("Do no use it. Use [] operator instead - new item will be created automatically");
        }

        public new void Add(object key, object value)
        {
            throw new Exception("Do no use it. Use [] operator instead - new item will be created automatically");
        }

        public new void Add(TKey key, T value)
        {
            throw new Exception("Do no use it. Use [] operator instead - new item will be created automatically");
        }

        public new bool Remove(KeyValuePair<TKey, T> item)
        {
            throw new Exception("Do no use it. Use Clear() or ClearWhere instead");
        }

        private void Remove(object key)
        {
            throw new Exception("Do no use it. Use Clear() or ClearWhere instead");
        }

        private new bool Remove(TKey key)
        {
            throw new Exception("Do no use it. Use Clear() or ClearWhere instead");
        }

    }
}
