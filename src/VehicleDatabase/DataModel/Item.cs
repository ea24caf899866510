/*
 * Serializable base for database entries: an int id and a name, a virtual Copy that subclasses
 * extend, and a readable ToString.
 */
using System;

namespace VehicleDatabase.DataModel
{
    [Serializable]
    public class Item
    {
        #region Attributes

        public string name;
        public int id;

        #endregion

        #region Methods

        /// <summary>
        /// Copies only the id and name. Subclasses override this, call base first, then copy their
        /// own fields.
        /// </summary>
        public virtual void Copy<T>(T other) where T : Item
        {
            id = other.id;
            name = other.name;
        }

        /// <summary>
        /// For example, id 7 with name "Van" gives "Id: 7 Name: Van".
        /// </summary>
        public override string ToString()
        {
            return string.Format("Id: {0:d} Name: {1}", id, name);
        }

        #endregion
    }
}
