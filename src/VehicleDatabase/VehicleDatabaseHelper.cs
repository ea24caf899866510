/*
 * Returns whatever ReflectionUtils.GetAllStaticFields<string> yields for the MenuKey type.
 */
using System.Collections.Generic;

namespace VehicleDatabase
{
    public static class VehicleDatabaseHelper
    {
        public static List<string> GetAllMenuKeys()
        {
            return ReflectionUtils.GetAllStaticFields<string>(typeof(MenuKey));
        }
    }
}
