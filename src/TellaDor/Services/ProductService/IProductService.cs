namespace TellaDor.Services.ProductService
{
    /// <summary>
    /// Global service that reads the product and screen configuration at start-up and writes the
    /// matching settings.
    /// </summary>
    public interface IProductService : IGlobalService
    {
    }
}
