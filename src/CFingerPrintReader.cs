/*
 * An abstract Unity component that keeps one live instance across scene loads and offers static
 * calls that forward to it. Subclasses implement reading and code retrieval and fill the protected
 * textFIR and base64WSQ fields that the static getters return. Until an instance has woken, the
 * static calls return null or false.
 */
using UnityEngine;



abstract public class CFingerPrintReader : MonoBehaviour
{
    // Variables protegidas
    protected string textFIR;
    protected string base64WSQ;



    // Variables privadas

    private static CFingerPrintReader m_Singleton = null;


    // Funciones no estáticas heredadas de MonoBehaviour
    void Start()
    {

    }

    void Update()
    {

    }



    // Funciones estáticas públicas
    public static CFingerPrintReader GetSingleton()
    {
        return m_Singleton;
    }




    // Funciones no estáticas privadas
    void Awake()
    {
        // The first instance to wake claims the slot and survives scene loads; any later one
        // removes only this component, leaving its GameObject in place.
        if (!m_Singleton)
        {
            m_Singleton = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            Destroy(this);
        }
    }



    // Funciones estáticas públicas
    public static string GetFingerCode()
    {
        if (!m_Singleton)
            return null;
        return GetSingleton().NonStaticGetFingerCode();
    }

    public static bool ReadFingerprint()
    {
        if (!m_Singleton)
            return false;
        return GetSingleton().NonStaticReadFingerprint();
    }

    public static string GetTextFIR()
    {
        if (m_Singleton)
            return m_Singleton.textFIR;
        return null;
    }

    public static string GetBase64WSQ()
    {
        if (m_Singleton)
            return m_Singleton.base64WSQ;
        return null;
    }




    // Abstractas
    public abstract string NonStaticGetFingerCode();
    public abstract bool NonStaticReadFingerprint();
    public abstract bool IsWorking();


};
