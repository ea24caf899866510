/*
 * Descriptors validate themselves by checking for null fields, and CreatorTemplates turns the
 * descriptors under a GameObject into creator objects. Once, on first use, CreatorTemplates finds
 * every concrete IDescriptorCreators type and its static CreateWithChildrens method. Instantiate
 * then invokes each of those methods on the GameObject, collects the returned creators in one
 * shared list and calls InitializeCreator on each. DescriptorCreators is the generic base that
 * pairs one creator instance with one descriptor component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;


public abstract class BaseDescriptor : MonoBehaviour,IValidation
{
    public bool IsInitialized { get; set; }
    public string ValidateMsg { get; protected set; } = string.Empty;

    public virtual bool ValidateDescriptor()
    {
        ValidateMsg = string.Empty;

        // error is true when ValidationUtils finds null fields; the message then becomes the Title
        // line followed by that field list, and it stays empty on success.
        bool error = ValidationUtils.AreThereNullFields(this, out string fields);
        if (error)
        {
            ValidateMsg += Title();
            ValidateMsg += fields;
        }
        
        return !error;
    }

    protected string Title()
    {
        
        return "GameObject: " + gameObject.name + " Component: " + GetType().Name + "\n";
    }

    public ValidationInfo Validate()
    {
        return new ValidationInfo(ValidateDescriptor(), ValidateMsg,gameObject);
    }
}

public static class CreatorTemplates
{
   /// <summary>
   /// Shared across all Instantiate calls; each call clears it, so it only holds the creators of
   /// the latest GameObject.
   /// </summary>
   private static readonly List<IDescriptorCreators> instantiators;
    private static readonly MethodInfo[] createMethods;
    public const BindingFlags MethodCall = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;


    static CreatorTemplates()
    {
        instantiators = new List<IDescriptorCreators>();

        Type[] instantiatorsTypes = GetAllInheritance(typeof(IDescriptorCreators));
        createMethods = new MethodInfo[instantiatorsTypes.Length];
        for (int i = 0; i < instantiatorsTypes.Length; i++)
        {
            Type type = instantiatorsTypes[i];
            // FlattenHierarchy lets GetMethod find the public static CreateWithChildrens inherited
            // from DescriptorCreators.
            createMethods[i] = type.GetMethod("CreateWithChildrens", MethodCall);
        }
    }

    private static Type[] GetAllInheritance(Type baseClass)
    {
        // Interfaces count as abstract, so IDescriptorCreators itself is excluded; only the
        // assembly that declares it is searched.
        return baseClass.Assembly.GetTypes().Where(t => baseClass.IsAssignableFrom(t) && t.IsAbstract == false).ToArray();
    }

    public static void Instantiate(GameObject go, TellaDor.SimulatorModes.Mode mode)
    {
        instantiators.Clear();

        GetAllInstantiators(go);

        InitializeCreators(mode);
    }

    private static void GetAllInstantiators(GameObject descriptorParent)
    {
        var param = new object[]{ descriptorParent };
        foreach (MethodInfo m in createMethods)
        {
            // A TClass[] converts to IDescriptorCreators[] through array covariance; a null result
            // is skipped by AddToList.
            AddToList(m.Invoke(null, param) as IDescriptorCreators[]);
        }
    }

    private static void AddToList(IDescriptorCreators[] instantiator)
    {
        if (instantiator != null)
        {
            foreach (IDescriptorCreators vehicleTextureInstantiator in instantiator)
            {
                instantiators.Add(vehicleTextureInstantiator);
            }
        }
    }

    private static void InitializeCreators(TellaDor.SimulatorModes.Mode mode)
    {
        foreach (IDescriptorCreators vt in instantiators)
        {
            vt.InitializeCreator(mode);
        }
    }
}



/// <summary>
/// The self-referencing TClass parameter together with new() lets the static factories build the
/// concrete creator type and hand it its descriptor through Init.
/// </summary>
public abstract class DescriptorCreators<TDescriptor,TClass> where TClass : DescriptorCreators<TDescriptor,TClass>, new()
{
    public abstract void InitializeCreator(TellaDor.SimulatorModes.Mode mode);

    protected bool _initialized = false;
    
    public TDescriptor Descriptor { get; private set; }

    private void Init(TDescriptor descriptor)
    {
        Descriptor = descriptor;
    }

    public static TClass Create(GameObject vehicle)
    {
        TDescriptor t = vehicle.GetComponent<TDescriptor>();
        if (t != null)
        {
            TClass instance = new TClass();
            instance.Init(t);
            return instance;
        }
        return null;
    }
    
    public static TClass[] CreateWithChildrens(GameObject vehicle)
    {
        // One creator is made for each TDescriptor found on the GameObject or its active children.
        TDescriptor[] ts = vehicle.GetComponentsInChildren<TDescriptor>();
        TClass[] tInstances = new TClass[ts.Length];
        for (int i = 0; i < ts.Length; i++)
        {
            TDescriptor t = ts[i];
            tInstances[i] = new TClass();
            if (t != null)
            {
                tInstances[i].Init(t);
            }
        }
        return tInstances;
    }


    public static TClass CreateWithDescriptor(TDescriptor c)
    {
        if (c != null)
        {
            TClass instance = new TClass();
            instance.Init(c);
            return instance;
        }

        return null;
    }
}
