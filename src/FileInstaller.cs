/*
 * Loads a product configuration from the folder named by the ProductConfigPath setting and lets
 * each of its bindings register itself on the container.
 */
using UnityEngine;
using Zenject;
using TellaDor.Services;
using TellaDor.Configuration;
public class FileInstaller : Zenject.Installer
{
    public override void InstallBindings()
    {

        var configuration = Container.Resolve<IConfiguration>();

        string productModelKey;
        configuration.TryGetValue("Configuration_ProductModel", out productModelKey);

        string productConfigFolder;
        configuration.TryGetValue("ProductConfigPath", out productConfigFolder);
        // Any exception is only logged, so bindings already applied before the failure stay in the
        // container and the rest are skipped.
        try
        {
            var configurationFile = ProductConfiguration.Load(productConfigFolder);
            for (int i = 0; i < configurationFile.bindings.Length; i++)
            {
                // Each binding entry decides how it registers, given the container.
                configurationFile.bindings[i].Bind(Container);
            }
        }
        catch(System.Exception ex)
        {
            Debug.LogError(ex.Message);
        }
    }
}
