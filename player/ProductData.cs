using TellaDor.Services.ProductService;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The product data asset of the ProductService prefab (its _productDataSetting): for the default product, the
    /// settings of a one-screen station (Product_Screen_Number 1), which ProductService publishes to the configuration.
    /// </summary>
    public static class ProductData
    {
        public static ProductDataSetting Setting()
        {
            ProductDataSetting setting = ScriptableObject.CreateInstance<ProductDataSetting>();
            setting.name = "ProductDataSetting";
            ProductsDataModifier product = setting.GetDataModifier(ProductParams.TProduct.DEFAULT);
            product.DefaultScreenNumber = ProductParams.TScreenNumber.ONE;
            product.ScreenData = new ProductsDataModifier.ScreenDataSettings();

            ScreenNumberSetting screens = ScriptableObject.CreateInstance<ScreenNumberSetting>();
            screens.ScreenNumber = ProductParams.TScreenNumber.ONE;
            ScreenDataModifier oneScreen = product.ScreenData.Setting[new ProductsDataModifier.ScreenDataKey(ProductParams.TScreenNumber.ONE)];
            oneScreen.ScreenNumberConfigurableSetting = screens;
            oneScreen.LogicCamerasConfigurableSetting = ScriptableObject.CreateInstance<LogicCamerasConfigurableSetting>();
            oneScreen.SpecialScreenConfigurableSetting = ScriptableObject.CreateInstance<SpecialScreenConfigurableSetting>();
            return setting;
        }
    }
}
