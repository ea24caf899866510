/*
 * Ordered list of name/value string pairs that enumerates as KeyValuePair entries. Unlike a
 * dictionary, it keeps insertion order and accepts the same name more than once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace MojoSharp.Machine
{
    public class ResultsRows : IEnumerable<KeyValuePair<string, string>>
    {
        readonly List<Row> rows;

        public ResultsRows()
        {
            rows = new List<Row>();
        }

        public int Count => rows.Count;

        public void AddRow(string name, string value)
        {
            rows.Add(new Row(name, value));
        }

        public void Clear()
        {
            rows.Clear();
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            // Select is lazy, so each pair is built while enumerating. Adding or clearing rows
            // mid-enumeration makes the list enumerator throw.
            return rows.Select(r => r.ToKeyValuePair()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Immutable pair, kept private so callers only ever see KeyValuePair copies.
        /// </summary>
        class Row
        {
            readonly string name;
            readonly string value;

            public Row(string name, string value)
            {
                this.name = name;
                this.value = value;
            }

            public KeyValuePair<string, string> ToKeyValuePair()
            {
                return new KeyValuePair<string, string>(name, value);
            }
        }
    }
}
