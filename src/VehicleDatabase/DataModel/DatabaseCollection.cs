using System;
using System.Collections.Generic;
using System.Linq;

namespace VehicleDatabase.DataModel
{
    [Serializable]
    public class DatabaseCollection<T> : ListWrapper<T> where T : Item, new()
    {
        /// <summary>
        /// Create new item with an automatic name and unique id
        /// </summary>
        public virtual T Create()
        {
            return Create(GetIds());
        }

        /// <summary>
        /// Create new item with an automatic name, unique id and specifying ids of the other items
        /// </summary>
        public T Create(IEnumerable<int> othersId)
        {
            // The id is unique across this collection and othersId. The name is unique only within
            // this collection.
            T item = new T
            {
                id = GetUniqueId(othersId),
                name = GetUniqueName()
            };
            this.Add(item);
            return item;
        }
        
        /// <summary>
        /// Duplicate the item indicated by the index
        /// </summary>
        public bool Duplicate(int index)
        {
            return Duplicate(index, GetIds());
        }

        /// <summary>
        /// Duplicate the item indicated by the index, and specifying ids of the other items
        /// </summary>
        public bool Duplicate(int index, IEnumerable<int> othersId)
        {
            if (!IsIndexValid(index))
            {
                return false;
            }

            T source = this[index];
            // Copy may carry over the source id and name, so both are replaced right after it.
            T clone = new T();
            clone.Copy(source);
            clone.id = GetUniqueId(othersId);
            clone.name = GetUniqueName(clone.name);
            Add(clone);
            int source_index = index + 1;
            int dest_index = Count - 1;
            // Moves the clone to just after its source. For example, duplicating index 1 in a list
            // of 4 adds the clone at 4, then swaps positions 2 and 4.
            this.Swap(source_index, dest_index);
            return true;
        }
        
        /// <summary>
        /// Gets the first item with the specified name
        /// </summary>            
        public T GetByName(string name)
        {
            return this.FirstOrDefault(item => item.name == name);
        }

        /// <summary>
        /// Gets the first item with the specified id
        /// </summary>
        public T GetById(int id)
        {
            return this.FirstOrDefault(item => item.id == id);
        }

        /// <summary>
        /// Checks if exist some item with the specified id
        /// </summary>
        public bool ContainsId(int id)
        {
            return this.GetIds().Contains(id);
        }

        /// <summary>
        /// Gets the first items with the specified ids
        /// </summary>
        public IEnumerable<T> GetByIds(IEnumerable<int> ids)
        {
            // Ids that are not found yield null entries and are not skipped.
            return ids.Select(id => GetById(id));
        }

        /// <summary>
        /// Gets all the IDs of the collection items
        /// </summary>
        public IEnumerable<int> GetIds()
        {
            return this.Select(item => item.id);
        } 
        
        public T GetFirstExceptIds(IEnumerable<int> ids)
        {
            // Returns null when every item's id appears in ids.
            return this.list.FirstOrDefault(item => ids.All(id => item.id != id));
        }
        
        public bool RemoveById(int id)
        {
            T item = GetById(id);
            // For an unknown id this passes null to Remove.
            return this.Remove(item);
        }


        public int FindIndexById(int id)
        {
            return this.FindIndex(item => item.id == id);
        }

        /// <summary>
        /// Generates an id that is not repeated between all the items of the collection
        /// </summary>
        public int GetUniqueId(IEnumerable<int> othersId)
        {
            // Duplicate ids are kept, so the array length can exceed the number of distinct ids.
            var id_list = GetIds().Concat(othersId).ToArray();
            if (!id_list.Any())
            {
                return 0; //id base
            }

            // Returns the smallest non-negative integer below the array length that is absent. For
            // example, ids {0,1,3} give 2.
            for (int i = 0; i < id_list.Length; i++)
            {
                bool exists = true;
                for (int j = 0; j < id_list.Length; j++)
                {
                    if (id_list[j] == i)
                    {
                        exists = false;
                        break;
                    }
                }
                if (exists)
                {
                    return i;
                }
            }
            // Reached only when 0..n-1 are all taken, so the result is one past the highest id.
            return id_list.Max() + 1;
        }
        
        public int GetUniqueId()
        {
            return this.GetUniqueId(Enumerable.Empty<int>());
        }
        
        /// <summary>
        /// Check if an item name is repeated between all the items of the collection
        /// </summary>
        public bool IsNameUnique(string name)
        {
            return this.All(item => item.name != name);
        }
        
        /// <summary>
        /// Generate a unique name using the name of the type of items
        /// </summary>
        public string GetUniqueName()
        {
            // A collection of MotorVehicle items starts with names such as MotorVehicle0.
            return GetUniqueName(typeof(T).Name + "0");
        }
        
        /// <summary>
        /// Generates a name that is not repeated between all the items of the collection
        /// </summary>
        public string GetUniqueName(string name)
        {
            if (!IsNameUnique(name))
            {
                // If name ends with number then parse this number then increment it by 1 and rebuld name
                // else set "0" after the name as a number representation
                var regEx = @"(\d+)$";
                // A trailing number is incremented and the name checked again. For example, Truck3
                // becomes Truck4, then Truck5, until the name is free.
                if (new System.Text.RegularExpressions.Regex(regEx 
                    , System.Text.RegularExpressions.RegexOptions.CultureInvariant)
                        .Match(name).Success)
                {
                    name = System.Text.RegularExpressions
                        .Regex
                        .Replace(name, regEx, m => (Convert.ToInt32(m.Groups[1].Value) + 1).ToString());
                    return GetUniqueName(name);
                }

                // A name without a trailing digit gets 0 appended and is checked again.
                return GetUniqueName(name + "0");
            }
            return name;
        }
        
        public string[] NameToStringArray()
        {
            return this.Select(item => item.name).ToArray();
        }
        
        /// <summary>
        /// Cast the collection of items of type T 
        /// to a new DatabaseCollection of items of type T
        /// </summary>
        public DatabaseCollection<TX> CastItem<TX>() where TX : Item, new()
        {
            var collection = new DatabaseCollection<TX>();
            // Each item is cast to TX, so it throws if an item is not a TX.
            foreach (var item in this.Cast<TX>())
            {
                collection.Add(item);
            }
            return collection;
        }
    }
    
    public abstract class IdCollection<T> : ListWrapper<T>
    {
        public abstract IEnumerable<int> GetIds();
        
        /// <summary>
        /// Get the id of the element in the collection indicated by the index
        /// </summary>
        public abstract int GetIdByIndex(int index);
        
        /// <summary>
        /// Add the id of the specified item at the end of the collection
        /// </summary>
        public abstract void AddIdFromItem(Item item);
        
        /// <summary>
        /// Check if the collection contains some element with the specified id
        /// </summary>
        public abstract bool ExistsId(int id);
        
        /// <summary>
        /// Set the id of the element in the collection indicated by the index
        /// and the specified item
        /// </summary>
        /// <returns>If the item's id is not repeated in any item in the collection</returns>
        public abstract bool SetUniqueIdFromItem(int index, Item item);
        
        /// <summary>
        /// Set the id of the element in the collection indicated by the index
        /// and the specified item
        /// </summary>
        public abstract void SetIdFromItem(int index, Item item);
    }
    
    [Serializable]
    public class IntIdCollection : IdCollection<int>
    {  
        public override IEnumerable<int> GetIds()
        {
            // The collection itself is the id list, so entries are the ids.
            return this;
        } 
        
        public override int GetIdByIndex(int index)
        {
            return this[index];
        }
        
        public override void AddIdFromItem(Item item)
        {
            this.Add(item.id);
        }

        public override bool ExistsId(int id)
        {
            return Contains(id);
        }

        public override bool SetUniqueIdFromItem(int index, Item item)
        {
            // Returns whether the id was not already present, as SetUnique reports it.
            return SetUnique(index, item.id);
        }

        public override void SetIdFromItem(int index, Item item)
        {
            this.Set(index, item.id);
        }
    }

    [Serializable]
    public class VariableDefinitionCollection : DatabaseCollection<VariableDefinition>
    {
        /// <summary>
        /// Items are created by the base Create, so they get a unique id and name before the type
        /// is set.
        /// </summary>
        public VariableDefinition Create(VariableDefinition.VariableType type)
        {
            var item = base.Create();
            item.VarType = type;
            return item;
        }
    }
}
