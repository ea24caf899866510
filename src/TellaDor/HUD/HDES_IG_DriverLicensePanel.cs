/*
 * Holds the license-points Text and a list of bar GameObjects, which starts empty rather than
 * null.
 */
using System.Collections.Generic;
using TMPro;
using Zenject;
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;


namespace TellaDor.HUD
{
    public class HDES_IG_DriverLicensePanel : AbstractHComponentDescriptor
    {
        public Text licensePoints;
        public List<GameObject> bars = new List<GameObject>();
    }
}
