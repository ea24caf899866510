/*
 * Compares data bus keys by id alone, and a null key never equals anything, even null.
 */
using System.Collections.Generic;

public class DataBusKeyComparer : IEqualityComparer<DataBusKey>
{
	public bool Equals(DataBusKey x, DataBusKey y)
	{
		if( x == null || y == null)
			return false;
		
		return x.id == y.id;
	}	

	public int GetHashCode(DataBusKey obj)
	{
		return obj.id;
	}
}
