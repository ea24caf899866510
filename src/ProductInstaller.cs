/*
 * Picks a product-specific installer prefab from Resources and installs it into this container.
 * The product key comes from Product_Root or, if that is empty, from Product_Key. Every "PI" in
 * the key is removed, so "PIX" becomes "X", and the key names the folder under Installers. If
 * installing that prefab throws, the message is logged and the Default prefab is installed
 * instead.
 */
using Zenject;
using TellaDor.Services;
using UnityEngine;
using TellaDor;
using System;
using TellaDor.Configuration;

public class ProductInstaller : MonoInstaller<ProductInstaller>
{
    public override void InstallBindings()
    {
        // load the correct installer depending on the product_key
         string productKey;
         JALTALORMonoInstaller.Configuration.TryGetValue("Product_Root", out productKey);
        if (string.IsNullOrEmpty(productKey))
        {
            JALTALORMonoInstaller.Configuration.TryGetValue("Product_Key", out productKey);
        }
        // Replace strips every occurrence of "PI", not only a prefix.
        productKey = productKey.Replace("PI",string.Empty) ;
        try
        {
            InstallFromResource("Installers/" + productKey + "/ProductInstallerPrefab", Container);
        }
        catch
        {
            Debug.Log("No hay instalador personalizado para el producto " + productKey);
            // The fallback is outside the try, so a failure here propagates.
            InstallFromResource("Installers/Default/ProductInstallerPrefab", Container);
        }
    }
}
