/*
 * Fixed-capacity stack of pre-allocated CullingEvent objects. Push copies a camera and an event
 * into the next slot and drops them once the stack is full. Pop hands back the stored object
 * itself, so the next Push into that slot overwrites its fields.
 */
using UnityEngine;

namespace Core.CullingSystem
{
    public class CullingEventStack
    {
        private CullingEvent[] events;
        private int currentIndex;
        private int size = 50;
        
        public CullingEventStack(int size)
        {
            this.size = size;
            events = new CullingEvent[this.size];
            for (int i = 0; i < size; i++)
            {
                events[i] = new CullingEvent();
            }
        }

        public void Push(Camera camera, CullingGroupEvent @event)
        {
            if (currentIndex >= size)
            {
                // Overflow is dropped without notice; check IsFull first if losing events matters.
                return;
            }
            events[currentIndex].camera = camera;
            events[currentIndex].@event = @event;
            currentIndex++;
        }

        public void Push(CullingEvent @event)
        {
            Push(@event.camera, @event.@event);
        }

        public CullingEvent Pop()
        {
            // Precondition: Any() must be true, otherwise the index goes below zero.
            currentIndex--;
            return events[currentIndex];
        }

        public bool Any()
        {
            return currentIndex > 0;
        }

        public bool IsFull()
        {
            return currentIndex >= size;
        }
    }

    public class CullingEvent
    {
        public CullingGroupEvent @event;
        public Camera camera = new Camera();
    }
}
