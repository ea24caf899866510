/*
 * Base for infraction detectors that are Unity components. Each subclass decides in IsInfringing
 * whether its rule is broken right now, and calls FireInfractionEvent on each new occurrence.
 * FireInfractionEvent adds one to the per-component counter and notifies OnInfraction subscribers,
 * passing the component itself. The owner must call Init before detection starts, and Dispose
 * destroys the component.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.Infraction
{
    public abstract class InfractionMonobehaviour : MonoBehaviour, IInfraction
    {
        [SerializeField]
        protected InfractionId id;
        [SerializeField]
        protected Category category;
        int count;

        public InfractionId infractionId => id;

        public Category Category => category;

        public virtual int EventCount => count;

        protected bool _initialized;

        public event Action<IInfraction> OnInfraction;

        int points;

        public virtual int Points
        {
            get
            {
                return points;
            }
            set
            {
                points = value;
            }
        }

        protected virtual void FireInfractionEvent()
        {
            count++;
            if(ObjectUtil.IsNotNull(this.OnInfraction))
                this.OnInfraction(this);
        }

        public virtual void Dispose()
        {
            GameObject.Destroy(this);
        }
        public abstract bool IsInfringing();

        public abstract void Init();
    }
}
