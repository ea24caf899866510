/*
 * Base for one named statistic fed by the data bus entry under its key. SubscribeBus registers
 * OnChangedValue for that key so subclasses can update their state. OnFinalValue lets them close
 * it off at the end, and GetResponse yields the result that BuildXmlNode wraps in an element named
 * by the header.
 */
using TellaDor.Services;
using System;
using System.Globalization;
using UnityEngine;
public abstract class Statist
{
    protected IDataBusService busService;

    protected string _header;
    protected DataBusKey _key;
    protected string _locution;
    protected bool _inResultsScreen;

    protected abstract void OnChangedValue(DataBusObject obj);
    public abstract System.Object GetResponse();

    public string Header { get { return _header; } }
    public string Locution { get { return _locution; } }
    public bool InResultsScreen { get { return _inResultsScreen; } }

    public Statist(string header)
    {
        _header = header;
    }

    public Statist(string header, DataBusKey key)
    {
        _header = header;
        _key = key;
    }

    public Statist(string header, DataBusKey key, string locution)
    {
        _header = header;
        _key = key;
        _locution = locution;
    }

    public Statist(string header, DataBusKey key, string locution, bool inResultsScreen)
    {
        _header = header;
        _key = key;
        _locution = locution;
        _inResultsScreen = inResultsScreen;
    }

    public virtual void OnFinalValue()
    {

    }

    public virtual void SubscribeBus(IDataBusService busService)
    {
        this.busService = busService;
        if (ObjectUtil.IsNotNull(busService))
        {
            busService.SubscribeOnChangeValue(_key, OnChangedValue);
        }
    }

    /// <summary>
    /// This expects SubscribeBus to have stored a non-null service. Otherwise busService is null
    /// and this throws.
    /// </summary>
    public virtual void OnDisable()
    {
        busService.UnsubscribeOnChangeValue(_key, OnChangedValue);
    }

    public virtual string BuildXmlNode()
    {     
        // The invariant culture keeps the decimal separator a dot, so 1.5f is written as "1.5" in
        // any locale. A null response gives empty element content.
        return "<" + _header + ">" + Convert.ToString(GetResponse(), CultureInfo.InvariantCulture) + "</" + _header + ">";
    }
}
