/*
 * Chooses the product and screen count from configuration, merges that product's setting assets
 * over the DEFAULT product's for the chosen screen count, and hands the merged copies to the
 * configuration writer. GlobalInitialization runs the steps in a fixed order: read the screen
 * count, resolve the product, merge into a fresh ConfigurationSettings, write it out, then report
 * ready. The merge reads the product data asset assigned on the component.
 */
using TellaDor.Configuration;
using System;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.ProductService
{
    public class ProductService : MonoBehaviour, IProductService, IConfigurationSettingsWritter
    {
        #region FIELDS
        public ProductDataSetting _productDataSetting;
        [Inject]
        IConfiguration _configuration;

        [Inject]
        IConfigurationWritable _configurationWritable;

        ConfigurationSettings _configurationSettings; 

        ProductParams.TProduct _product;
        ProductParams.TScreenNumber _screenNumber;


        #endregion
        public string ServiceName => GetType().ToString();

        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        private const string LogTag = "ProductService";

        public void GlobalInitialization()
        {
            _configurationSettings = new ConfigurationSettings();
            GetXMLSettings();
            GetProduct();
            SetProductSettings();
            this.Write(_configurationSettings);
            FinishInitialization();
        }

        private void FinishInitialization()
        {
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        private void GetXMLSettings()
        {
            _configuration.TryGetValue("Product_Screen_Number", out int screenNumber);
            // A stored 0 casts to NONE, which SetProductSettings later replaces with the product's
            // default screen count. Other integers map by enum value, for example 3 to THREE.
            _screenNumber = (ProductParams.TScreenNumber)screenNumber;
        }       

        void GetProduct()
        {
            // Parsing ignores case, so "logsim" resolves to LogSim. A missing key or text that
            // does not parse leaves DEFAULT.
            if (_configuration.TryGetValue("Product_Root", out string product))
            {
                if (Enum.TryParse(product, true, out _product))
                {
                    return;
                }
            }

            _product = ProductParams.TProduct.DEFAULT;
        }

        private void SetProductSettings()
        {
            var defaultProduct = _productDataSetting.GetDataModifier(ProductParams.TProduct.DEFAULT);
            var currentProduct = _productDataSetting.GetDataModifier(_product);

            // Only NONE triggers the fallback; an explicit screen count from configuration always
            // wins over the product's default.
            if(_screenNumber == ProductParams.TScreenNumber.NONE)
            {
                _screenNumber = currentProduct.DefaultScreenNumber;
            }

            var defaultProductSettingScreenNumber = defaultProduct.ScreenData.GetSetting<ScreenNumberSetting>(_screenNumber);
            var currentProductSettingScreemNumber = currentProduct.ScreenData.GetSetting<ScreenNumberSetting>(_screenNumber);

            var defaultProductSettingLogicCameraSetting = defaultProduct.ScreenData.GetSetting<LogicCamerasConfigurableSetting>(_screenNumber);
            var currentProductSettingLogicCameraSetting = currentProduct.ScreenData.GetSetting<LogicCamerasConfigurableSetting>(_screenNumber);

            var defaultProductSettingSpecialScreenSetting = defaultProduct.ScreenData.GetSetting<SpecialScreenConfigurableSetting>(_screenNumber);
            var currentProductSettingSpecialScreenSetting = currentProduct.ScreenData.GetSetting<SpecialScreenConfigurableSetting>(_screenNumber);



            // Each merged copy is stored, one per setting type, in the settings object created at
            // the start of GlobalInitialization.
            _configurationSettings.SetSetting(OverrideSetting(defaultProductSettingScreenNumber, currentProductSettingScreemNumber));
            _configurationSettings.SetSetting(OverrideSetting(defaultProductSettingLogicCameraSetting, currentProductSettingLogicCameraSetting));
            _configurationSettings.SetSetting(OverrideSetting(defaultProductSettingSpecialScreenSetting, currentProductSettingSpecialScreenSetting));
        }

        /// <summary>
        /// Returns a clone of the default asset, so the default asset itself stays unchanged.
        /// Fields are paired by index between the two GetFields results, which assumes both objects
        /// expose the same fields in the same order. A null override value keeps the default.
        /// Value-type fields such as enums box to a non-null object, so they are always taken from
        /// the override. The clone is renamed after the overriding asset.
        /// </summary>
        private T OverrideSetting<T>(T settingDefault, T settingToOverride) where T: ScriptableObject
        {
            var duplicatedSetting = Instantiate(settingDefault);
            var duplicatedFields = duplicatedSetting.GetType().GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            var overridingFields = settingToOverride.GetType().GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);

            for (int i = 0; i < duplicatedFields.Length; i++)
            {
                var overridingField = overridingFields[i].GetValue(settingToOverride);
                if (overridingField != null)
                {
                    duplicatedFields[i].SetValue(duplicatedSetting, overridingField);
                }
            }
            duplicatedSetting.name = settingToOverride.name;
            return duplicatedSetting;
        }

        /// <summary>
        /// Writes the settings object collected in GlobalInitialization, with this service passed
        /// as the writer.
        /// </summary>
        public void Write(IConfigurationSettings configurationSettings)
        {
            _configurationWritable.Write(this, _configurationSettings);
        }
    }
}
