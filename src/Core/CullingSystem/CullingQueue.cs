using System;
using System.Collections.Generic;

namespace Core.CullingSystem
{
    /// <summary>
    /// Spreads the culling changes over frames: behaviours queue their change (an owner keeps only
    /// its latest one) by priority, and each frame the culling manager runs a few of them, high
    /// priority first. Reflection probe renders go through a queue of their own with a smaller
    /// budget, as they are much heavier.
    /// </summary>
    public class CullingQueue
    {
        private readonly Dictionary<Priority, Queue<QueueItem>> queues = new Dictionary<Priority, Queue<QueueItem>>();
        private readonly Dictionary<Priority, Queue<QueueItem>> probeQueues = new Dictionary<Priority, Queue<QueueItem>>();
        private static readonly Priority[] order = { Priority.HIGH, Priority.MEDIUM, Priority.LOW };

        /// <summary>
        /// Changes run per frame.
        /// </summary>
        public int ItemsPerFrame { get; set; }

        /// <summary>
        /// Probe renders run per frame.
        /// </summary>
        public int ProbesPerFrame { get; set; }

        public CullingQueue(int itemsPerFrame = 30, int probesPerFrame = 1)
        {
            ItemsPerFrame = itemsPerFrame;
            ProbesPerFrame = probesPerFrame;
            foreach (Priority priority in order)
            {
                queues[priority] = new Queue<QueueItem>();
                probeQueues[priority] = new Queue<QueueItem>();
            }
        }

        public int Count => CountOf(queues);
        public int ProbeCount => CountOf(probeQueues);

        public void Enqueue(object owner, Action action, Priority priority)
        {
            Add(queues, owner, action, priority);
        }

        public void EnqueueProbe(object owner, Action action, Priority priority)
        {
            Add(probeQueues, owner, action, priority);
        }

        /// <summary>
        /// Drops whatever the owner has queued (a behaviour being destroyed).
        /// </summary>
        public void Remove(object owner)
        {
            var item = new QueueItem(owner, null);
            foreach (Priority priority in order)
            {
                queues[priority].RemoveItem(item);
                probeQueues[priority].RemoveItem(item);
            }
        }

        /// <summary>
        /// Runs this frame's share of the queued changes and probe renders.
        /// </summary>
        public void Process()
        {
            Run(queues, ItemsPerFrame);
            Run(probeQueues, ProbesPerFrame);
        }

        /// <summary>
        /// Runs every queued change and probe render at once.
        /// </summary>
        public void Flush()
        {
            Run(queues, int.MaxValue);
            Run(probeQueues, int.MaxValue);
        }

        public void Clear()
        {
            foreach (Priority priority in order)
            {
                queues[priority].Clear();
                probeQueues[priority].Clear();
            }
        }

        private static void Add(Dictionary<Priority, Queue<QueueItem>> target, object owner, Action action, Priority priority)
        {
            if (owner == null || action == null)
            {
                return;
            }
            var item = new QueueItem(owner, action);
            // The latest change of an owner replaces the one it may have waiting.
            foreach (Priority p in order)
            {
                target[p].RemoveItem(item);
            }
            target[priority].Enqueue(item);
        }

        private static void Run(Dictionary<Priority, Queue<QueueItem>> source, int budget)
        {
            int done = 0;
            foreach (Priority priority in order)
            {
                Queue<QueueItem> queue = source[priority];
                while (queue.Count > 0 && done < budget)
                {
                    QueueItem item = queue.Dequeue();
                    done++;
                    // An owner destroyed meanwhile (a Unity object compared to null) is skipped.
                    if (item.Owner is UnityEngine.Object unityObject && unityObject == null)
                    {
                        continue;
                    }
                    item.Action();
                }
            }
        }

        private static int CountOf(Dictionary<Priority, Queue<QueueItem>> source)
        {
            int count = 0;
            foreach (var queue in source.Values)
            {
                count += queue.Count;
            }
            return count;
        }
    }
}
