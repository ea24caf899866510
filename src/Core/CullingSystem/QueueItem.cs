/*
 * Pairs an action with its owner. Equality looks only at Owner, so Queue.Contains and RemoveItem
 * treat any two items with the same owner as the same item.
 */
using System;

namespace Core.CullingSystem
{
    public class QueueItem
    {
        public object Owner { get; }
        public Action Action { get; }

        public QueueItem(object owner, Action action)
        {
            Owner = owner;
            Action = action;
        }

        public override bool Equals(object obj)
        {
            if(!(obj is QueueItem))
                return false;
            return ((QueueItem)obj).Owner.Equals(Owner);
        }
    }
}
