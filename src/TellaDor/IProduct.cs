/*
 * Returns the product's key as an int.
 */
namespace TellaDor
{
	public interface IProduct
	{
		int GetProductKey();
	}
}
