/*
 * Base for items that carry per-item variable values. Copy also duplicates those values.
 */
using UnityEngine;

namespace VehicleDatabase.DataModel
{
    public class ItemWithVariables : Item
    {
        public VariableValues values;

        /// <summary>
        /// Creating the collection here means values is non-null right after construction.
        /// </summary>
        public ItemWithVariables()
        {
            values = new VariableValues();
        }

        public override void Copy<T>(T o) 
        {
            base.Copy(o);

            var other = o as ItemWithVariables;

            // The VariableValues override of CopyFrom replaces this list with new copies of the
            // other item's variables.
            values.CopyFrom(other.values);
        }
    }
}
