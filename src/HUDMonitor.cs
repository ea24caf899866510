/*
 * Drives one monitor's HUD background. setBackground records a state and cross-fades the active
 * and passive background images and the logo to match it. ActivateBackgroundLayers swaps the
 * active background's material by name. The recorded state gates that swap, so it has an effect
 * only after setBackground(Active), and only on the monitor whose Id equals the MonitorAux
 * exit-vehicle id. The class also writes version strings into two text fields.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HUDMonitor : MonoBehaviour
{
    public GameObject m_ActiveBackground;
    public GameObject m_PassiveBackground;
    public Image m_Logo;
    public Image m_LogoBackground;
    public Vector3 m_localPosition;
    public Vector3 m_offsetScale;
    public Vector3 m_offsetPosition;
    private bool _isMainMonitor;
    public TMPro.TMP_Text _version;
    public TMPro.TMP_Text _TMversion;
    public GameObject Panels;
    public int Id;
    public Material[] layerMaterials;
    protected BackgroundStates backgroundState;

    public bool IsMainMonitor
    {
        get { return _isMainMonitor; }
        set { _isMainMonitor = value; }
    }

    //Add Version
    public void SetVersion(string version)
    {
        _version.text = version;
    }

    //Add TM Version
    public void SetTMVersion(string version)
    {
        _TMversion.text = version;
    }

    [Obsolete("Use HProductLogo")]
    public void setLogo(Sprite Logo)
    {
    }

    /// <summary>
    /// Active shows the active background and hides the logo over 1 second. Passive shows the
    /// passive background and the logo. Any other state fades everything out. With ignoreTimeScale
    /// false, CrossFadeAlpha follows Time.timeScale, so a timeScale of 0 freezes the fade.
    /// </summary>
    public void setBackground(BackgroundStates state)
    {
        backgroundState = state;
        switch (state)
        {
            case BackgroundStates.Active:
                m_ActiveBackground.GetComponent<Image>().CrossFadeAlpha(1f, 1.8f, false);
                m_PassiveBackground.GetComponent<Image>().CrossFadeAlpha(0, 1.8f, false);
                m_Logo.CrossFadeAlpha(0f, 1f, false);
                m_LogoBackground.CrossFadeAlpha(0f, 1f, false);
                break;
            case BackgroundStates.Passive:
                m_ActiveBackground.GetComponent<Image>().CrossFadeAlpha(0, 1.8f, false);
                m_PassiveBackground.GetComponent<Image>().CrossFadeAlpha(1f, 1.8f, false);
                m_Logo.CrossFadeAlpha(1f, 1.8f, false);
                m_LogoBackground.CrossFadeAlpha(1f, 1.8f, false);
                break;
            default:
                m_ActiveBackground.GetComponent<Image>().CrossFadeAlpha(0, 1.8f, false);
                m_PassiveBackground.GetComponent<Image>().CrossFadeAlpha(0, 1.8f, false);
                m_Logo.CrossFadeAlpha(0f, 1.8f, false);
                m_LogoBackground.CrossFadeAlpha(0f, 1f, false);
                break;
        }
    }

    public void ActivateBackgroundLayers(string materialName)
    {
        //Revert aux ON when hud background is on
        if (this.Id != (int)TellaDor.Configuration.EXIT_VEHICLE_ID.MonitorAux || this.backgroundState != BackgroundStates.Active)
            return;
        
        bool found = false;
        // Stops at the first material whose name matches case-insensitively: "MAT_Background"
        // matches "mat_background". Null slots are skipped, and no match leaves the material
        // unchanged.
        for (int index = 0; (index < layerMaterials.Length && !found); index++)
        {
            Material matAux = layerMaterials[index];
            if (matAux != null && matAux.name.ToLower().Equals(materialName.ToLower()))
            {
                this.m_ActiveBackground.GetComponent<Image>().material = matAux;
                found = true;
            }
        }
    }
}
