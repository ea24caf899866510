/*
 * Exposes the product configuration parameters as a dictionary of Param values keyed by string.
 */
using System.Collections.Generic;

namespace TellaDor.Configuration
{
	public interface IProductModel
	{
		Dictionary<string, Param> ProductConfigParameters { get; }
	}
}
