/*
 * A product installer that binds nothing, for products needing no extra services.
 */
using Zenject;

public class EmptyProductInstaller : ProductInstaller
{
    public override void InstallBindings() {}
}
