/*
 * Priority queue that buckets items by the key the selector computes, with one FIFO queue per key
 * inside a sorted dictionary. Dequeue takes from the smallest key, so items with equal keys come
 * out in insertion order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class PriorityQueue<TElement, TKey>
{
    private Func<TElement, TKey> selector;
    private SortedDictionary<TKey, Queue<TElement>> dictionary = new SortedDictionary<TKey, Queue<TElement>>();

    public PriorityQueue(Func<TElement, TKey> selector)
    {
        this.selector = selector;
    }

    public void Enqueue(TElement item)
    {
        var priority = selector(item);

        Queue<TElement> q;
        if (!dictionary.TryGetValue(priority, out q))
        {
            q = new Queue<TElement>();
            dictionary.Add(priority, q);
        }
        q.Enqueue(item);
    }

    public TElement Dequeue()
    {
        if (dictionary.Count == 0)
        {
            throw new Exception("No items to Dequeue:");
        }

        var kvPair = dictionary.FirstOrDefault();
        var q = kvPair.Value;
        var item = q.Dequeue();

        if (q.Count == 0)
        {
            // Dropping emptied buckets keeps the first entry nonempty and lets the Count check
            // detect an empty queue.
            dictionary.Remove(kvPair.Key);
        }

        return item;
    }
}
