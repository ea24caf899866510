// Stand-in for Zenject's factories: IFactory, PlaceholderFactory/Factory with up to three arguments, and BindFactory/BindIFactory.
using System;
using System.Collections.Generic;

namespace Zenject
{
    public interface IFactory { }
    public interface IFactory<TValue> : IFactory { TValue Create(); }
    public interface IFactory<TParam1, TValue> : IFactory { TValue Create(TParam1 param); }
    public interface IFactory<TParam1, TParam2, TValue> : IFactory { TValue Create(TParam1 param1, TParam2 param2); }
    public interface IFactory<TParam1, TParam2, TParam3, TValue> : IFactory { TValue Create(TParam1 param1, TParam2 param2, TParam3 param3); }

    public interface IPlaceholderFactory : IValidatable { }

    // The container sets Creator when it builds the factory from a BindFactory statement.
    public abstract class PlaceholderFactoryBase : IPlaceholderFactory
    {
        internal Func<List<TypeValuePair>, object> Creator;

        protected object CreateInternal(params TypeValuePair[] args)
        {
            if (Creator == null) throw new ZenjectException("Factory '" + GetType().Name + "' was not built by a BindFactory binding");
            return Creator(new List<TypeValuePair>(args));
        }

        /// <summary>
        /// Validate does nothing in this stub, unlike Zenject, whose placeholder factories try to
        /// build their value with default arguments while the container is validated.
        /// </summary>
        public virtual void Validate() { }
    }

    public class PlaceholderFactory<TValue> : PlaceholderFactoryBase, IFactory<TValue>
    {
        public virtual TValue Create() { return (TValue)CreateInternal(); }
    }

    public class PlaceholderFactory<TParam1, TValue> : PlaceholderFactoryBase, IFactory<TParam1, TValue>
    {
        public virtual TValue Create(TParam1 param) { return (TValue)CreateInternal(new TypeValuePair(typeof(TParam1), param)); }
    }

    public class PlaceholderFactory<TParam1, TParam2, TValue> : PlaceholderFactoryBase, IFactory<TParam1, TParam2, TValue>
    {
        public virtual TValue Create(TParam1 param1, TParam2 param2)
        {
            return (TValue)CreateInternal(new TypeValuePair(typeof(TParam1), param1), new TypeValuePair(typeof(TParam2), param2));
        }
    }

    public class PlaceholderFactory<TParam1, TParam2, TParam3, TValue> : PlaceholderFactoryBase, IFactory<TParam1, TParam2, TParam3, TValue>
    {
        public virtual TValue Create(TParam1 param1, TParam2 param2, TParam3 param3)
        {
            return (TValue)CreateInternal(new TypeValuePair(typeof(TParam1), param1), new TypeValuePair(typeof(TParam2), param2), new TypeValuePair(typeof(TParam3), param3));
        }
    }

    public class Factory<TValue> : PlaceholderFactory<TValue> { }
    public class Factory<TParam1, TValue> : PlaceholderFactory<TParam1, TValue> { }
    public class Factory<TParam1, TParam2, TParam3, TValue> : PlaceholderFactory<TParam1, TParam2, TParam3, TValue> { }

    // The chain after BindFactory: From*/To/UnderTransform* say how each value is made; WithId/When*/As*/NonLazy apply to the factory binding.
    public class FactoryBinder<TContract>
    {
        protected readonly ConcreteIdArgConditionCopyNonLazyBinder FactoryBinding;
        protected readonly ConcreteIdArgConditionCopyNonLazyBinder Value;

        public FactoryBinder(DiContainer container, Type factoryContract, Type factoryConcrete)
        {
            var valueInfo = new BindInfo(container);
            valueInfo.ContractTypes.Add(typeof(TContract));
            Value = new ConcreteIdArgConditionCopyNonLazyBinder(valueInfo);
            FactoryBinding = container.Bind(factoryContract).To(factoryConcrete).AsCached();
            FactoryBinding.Info.Create = (c, t, ctx, args, done) =>
            {
                var factory = (PlaceholderFactoryBase)c.InstantiateInternal(t, args, ctx, null, null);
                factory.Creator = createArgs => MakeValue(c, valueInfo, createArgs, ctx);
                return factory;
            };
        }

        static object MakeValue(DiContainer c, BindInfo info, List<TypeValuePair> args, InjectContext factoryCtx)
        {
            var concrete = info.ToTypes.Count > 0 ? info.ToTypes[0] : typeof(TContract);
            var ctx = new InjectContext(c, concrete) { ObjectType = factoryCtx.ObjectType, ParentContext = factoryCtx };
            var value = info.Create != null ? info.Create(c, concrete, ctx, args, o => { }) : c.InstantiateInternal(concrete, args, ctx, null, info);
            if (info.OnInstantiated != null) info.OnInstantiated(ctx, value);
            return value;
        }

        protected FactoryBinder<TContract> Do(Action a) { a(); return this; }
        public FactoryBinder<TContract> FromFactory<TFactory>() { return Do(() => Value.FromFactory<TFactory>()); }
        public FactoryBinder<TContract> FromComponentInNewPrefab(UnityEngine.Object prefab) { return Do(() => Value.FromComponentInNewPrefab(prefab)); }
        public FactoryBinder<TContract> FromNewComponentOnNewGameObject() { return Do(() => Value.FromNewComponentOnNewGameObject()); }
        public FactoryBinder<TContract> UnderTransformGroup(string groupName) { return Do(() => Value.UnderTransformGroup(groupName)); }
        public FactoryBinder<TContract> WithId(object identifier) { return Do(() => FactoryBinding.WithId(identifier)); }
        public FactoryBinder<TContract> WhenInjectedInto<T>() { return Do(() => FactoryBinding.WhenInjectedInto<T>()); }
        public FactoryBinder<TContract> WhenInjectedInto(params Type[] targets) { return Do(() => FactoryBinding.WhenInjectedInto(targets)); }
    }

    public class FactoryBinder<TParam1, TContract> : FactoryBinder<TContract>
    {
        public FactoryBinder(DiContainer c, Type contract, Type concrete) : base(c, contract, concrete) { }
    }

    public class FactoryBinder<TParam1, TParam2, TContract> : FactoryBinder<TContract>
    {
        public FactoryBinder(DiContainer c, Type contract, Type concrete) : base(c, contract, concrete) { }
    }

    public class FactoryBinder<TParam1, TParam2, TParam3, TContract> : FactoryBinder<TContract>
    {
        public FactoryBinder(DiContainer c, Type contract, Type concrete) : base(c, contract, concrete) { }
    }

    public partial class DiContainer
    {
        public FactoryBinder<TContract> BindFactory<TContract, TFactory>() where TFactory : PlaceholderFactoryBase
        {
            return new FactoryBinder<TContract>(this, typeof(TFactory), typeof(TFactory));
        }

        public FactoryBinder<TParam1, TContract> BindFactory<TParam1, TContract, TFactory>() where TFactory : PlaceholderFactoryBase
        {
            return new FactoryBinder<TParam1, TContract>(this, typeof(TFactory), typeof(TFactory));
        }

        public FactoryBinder<TParam1, TParam2, TParam3, TContract> BindFactory<TParam1, TParam2, TParam3, TContract, TFactory>() where TFactory : PlaceholderFactoryBase
        {
            return new FactoryBinder<TParam1, TParam2, TParam3, TContract>(this, typeof(TFactory), typeof(TFactory));
        }

        public FactoryBinder<TContract> BindIFactory<TContract>()
        {
            return new FactoryBinder<TContract>(this, typeof(IFactory<TContract>), typeof(PlaceholderFactory<TContract>));
        }

        public FactoryBinder<TParam1, TParam2, TContract> BindIFactory<TParam1, TParam2, TContract>()
        {
            return new FactoryBinder<TParam1, TParam2, TContract>(this, typeof(IFactory<TParam1, TParam2, TContract>), typeof(PlaceholderFactory<TParam1, TParam2, TContract>));
        }
    }
}
