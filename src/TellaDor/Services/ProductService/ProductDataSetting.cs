/*
 * Asset that maps each product to its screen data, and each screen count within a product to three
 * setting assets. The outer dictionary is keyed by ProductDataKey and the inner one by
 * ScreenDataKey. Both compare keys only by enum value, so a freshly built key finds an existing
 * entry. The constructors prefill entries, giving every product and every prefilled screen count a
 * slot before any asset is assigned. ProductService reads this asset to look up the default
 * product and the current product for one screen count.
 */
using UnityEngine;
using Assets.tellador.CommonTools.Utils;
using System;
using System.Collections.Generic;

namespace TellaDor.Services.ProductService
{
    [Serializable]
    [CreateAssetMenu(fileName = "ProductDataSetting.asset", menuName = "ProductData/ProductData Setting", order = 3000)]
    public class ProductDataSetting : ScriptableObject
    {
        #region FIELDS

        /// <summary>
        /// The subclass supplies the key comparer. Without it, keys would compare by reference,
        /// because ProductDataKey does not override Equals, and a new key would never match a
        /// stored one.
        /// </summary>
        [SerializeField]
        SerializeDictionaryScenesData _setting = new SerializeDictionaryScenesData(); 

        #endregion

        #region CONSTRUCTORS

        /// <summary>
        /// Adds one entry per TProduct name by casting the loop index, which relies on the values
        /// running from 0 upward with no gaps. With the six current names this yields DEFAULT, ST,
        /// SB, LogSim, Construsim and MS.
        /// </summary>
        public ProductDataSetting()
        {
            for (int i = 0; i < Enum.GetNames(typeof(ProductParams.TProduct)).Length; i++)
            {
                ProductParams.TProduct product = (ProductParams.TProduct)i;
                this.Add(product);
            }
        } 

        #endregion

        #region PROPERTIES

        public SerializeDictionary<ProductDataKey, ProductsDataModifier> Setting
        {
            get { return _setting; }
        }

        #endregion

        #region METHODS

        /// <summary>
        /// Adding a product that already exists does nothing, so its current modifier and assigned
        /// assets are kept.
        /// </summary>
        public void Add(ProductParams.TProduct scenery)
        {
            var key = new ProductDataKey(scenery);
            if (!Setting.ContainsKey(key))
            {
                Setting.Add(key, new ProductsDataModifier());
            }
        }

        public void Remove(ProductParams.TProduct scenery)
        {
            var key = new ProductDataKey(scenery);
            if (Setting.ContainsKey(key))
            {
                Setting.Remove(key);
            }
        }

        /// <summary>
        /// Returns default(T), which is null for a ScriptableObject, when the product has no entry;
        /// otherwise it delegates to that product's modifier.
        /// </summary>
        public T GetSetting<T>(ProductParams.TProduct product) where T: ScriptableObject
        {            
            ProductDataKey key = new ProductDataKey(product);
            if(!Setting.TryGetValue(key, out ProductsDataModifier dataModifier))
            {
                return default(T);
            }

            return dataModifier.GetSetting<T>();
        }

        /// <summary>
        /// Returns null for a product without an entry. ProductService uses the result directly, so
        /// both DEFAULT and the configured product need entries.
        /// </summary>
        public ProductsDataModifier GetDataModifier(ProductParams.TProduct product)
        {
            ProductDataKey key = new ProductDataKey(product);
            if (!Setting.TryGetValue(key, out ProductsDataModifier dataModifier))
            {
                return null;
            }

            return dataModifier;
        }


        #endregion

        #region COMPOSITE

        [Serializable]
        public class SerializeDictionaryScenesData : SerializeDictionary<ProductDataKey, ProductsDataModifier>
        {
            public SerializeDictionaryScenesData() : base(new ProductDataKey.EqualityComparer()) { }
        }

        #endregion
    }


    [Serializable]
    public class ProductDataKey
    {
        #region FIELDS

        [SerializeField]
        string _id;

        [SerializeField]
        private ProductParams.TProduct _key;

        [SerializeField]
        bool _isExpanded; 

        #endregion

        #region CONSTRUCTORS
        public ProductDataKey()
        {
            ChangeKey(ProductParams.TProduct.DEFAULT);
        }

        public ProductDataKey(ProductParams.TProduct key)
        {
            ChangeKey(key);
        } 

        #endregion

        #region METHODS

        /// <summary>
        /// Keeps _id in step with _key as the enum name in text, for example "LogSim" for LogSim.
        /// Equality and hashing ignore _id and _isExpanded.
        /// </summary>
        public void ChangeKey(ProductParams.TProduct key)
        {
            _id = string.Format("{0}", key);
            _key = key;
        }

        #endregion

        #region PROPERTIES

        public ProductParams.TProduct Key
        {
            get
            {
                return _key;
            }
        }

        public string Id { get { return _id; } }

        public bool IsExpanded { get { return _isExpanded; } set { _isExpanded = value; } } 

        #endregion

        #region Compare
        /// <summary>
        /// Two keys are equal when they are the same reference or carry the same product. The hash
        /// is the enum's integer value, so LogSim hashes to 3.
        /// </summary>
        public class EqualityComparer : IEqualityComparer<ProductDataKey>
        {
            public bool Equals(ProductDataKey x, ProductDataKey y)
            {
                return x == y || x.Key == y.Key;
            }

            public int GetHashCode(ProductDataKey obj)
            {
                return (int)obj.Key;
            }
        } 
        #endregion
    }

    [Serializable]
    public class ProductsDataModifier
    {
        #region FIELDS

        /// <summary>
        /// Screen count that ProductService takes from the current product when configuration gives
        /// NONE.
        /// </summary>
        [SerializeField]
        ProductParams.TScreenNumber  _defaultScreenNumber;

        [SerializeField]
        ScreenDataSettings _screenDataSettings; 

        #endregion

        #region PROPERTIES
        public ProductParams.TScreenNumber DefaultScreenNumber {
            get { return _defaultScreenNumber; }
            set { _defaultScreenNumber = value; }
        }

        public ScreenDataSettings ScreenData
        {
            get { return _screenDataSettings; }
            set { _screenDataSettings = value; }
        } 

        #endregion
        public T GetSetting<T>() where T : ScriptableObject
        {
            return default(T);
        }

        #region COMPOSITE
        [Serializable]
        public class ScreenDataSettings
        {
            [SerializeField]
            SerializeDictionaryScenesData _setting = new SerializeDictionaryScenesData();
            /// <summary>
            /// Starts at 1 and stops one short of the name count. With the five TScreenNumber names
            /// (NONE, ONE, TWO, THREE, FOUR) the loop runs for i = 1, 2, 3 and prefills ONE, TWO
            /// and THREE; NONE and FOUR get no entry unless added later.
            /// </summary>
            public ScreenDataSettings()
            {
                for (int i = 1; i < Enum.GetNames(typeof(ProductParams.TScreenNumber)).Length - 1; i++)
                {
                    ProductParams.TScreenNumber screenKey = (ProductParams.TScreenNumber)i;
                    this.Add(screenKey);
                }
            }

            public SerializeDictionary<ScreenDataKey, ScreenDataModifier> Setting
            {
                get { return _setting; }
            }

            public void Add(ProductParams.TScreenNumber keyEnum)
            {
                var key = new ScreenDataKey(keyEnum);
                if (!Setting.ContainsKey(key))
                {
                    Setting.Add(key, new ScreenDataModifier());
                }
            }

            public void Remove(ProductParams.TScreenNumber keyEnum)
            {
                var key = new ScreenDataKey(keyEnum);
                if (Setting.ContainsKey(key))
                {
                    Setting.Remove(key);
                }
            }
            /// <summary>
            /// Finds the modifier for the screen count and lets it pick the field whose type
            /// matches T. A missing screen count gives default(T), which is null.
            /// </summary>
            public T GetSetting<T>(ProductParams.TScreenNumber screenNumber) where T : ScriptableObject
            {
                ScreenDataKey key = new ScreenDataKey(screenNumber);
                if (!Setting.TryGetValue(key, out ScreenDataModifier screenDataModifier))
                {
                    return default(T);
                }

                return screenDataModifier.GetSetting<T>();
            }

            [Serializable]
            public class SerializeDictionaryScenesData : SerializeDictionary<ScreenDataKey, ScreenDataModifier>
            {
                public SerializeDictionaryScenesData() : base(new ScreenDataKey.EqualityComparer()) { }
            }
        }

        [Serializable]
        public class ScreenDataKey
        {
            #region FIELDS

            [SerializeField]
            string _id;

            [SerializeField]
            ProductParams.TScreenNumber _key;

            [SerializeField]
            bool _isExpanded;
            #endregion

            /// <summary>
            /// The parameterless constructor defaults to ONE, not NONE.
            /// </summary>
            public ScreenDataKey()
            {
                ChangeKey(ProductParams.TScreenNumber.ONE);
            }

            public ScreenDataKey(ProductParams.TScreenNumber key)
            {
                ChangeKey(key);
            }

            public void ChangeKey(ProductParams.TScreenNumber key)
            {
                _id = string.Format("{0}", key);
                _key = key;
            }

            public ProductParams.TScreenNumber Key
            {
                get
                {
                    return _key;
                }
            }

            public string Id { get { return _id; } }

            public bool IsExpanded { get { return _isExpanded; } set { _isExpanded = value; } }

            /// <summary>
            /// Same rule as the product key comparer: keys are equal by reference or by screen enum
            /// and are hashed by its integer value.
            /// </summary>
            public class EqualityComparer : IEqualityComparer<ScreenDataKey>
            {
                public bool Equals(ScreenDataKey x, ScreenDataKey y)
                {
                    return x == y || x.Key == y.Key;
                }

                public int GetHashCode(ScreenDataKey obj)
                {
                    return (int)obj.Key;
                }
            }
        }
        #endregion

    }

    /// <summary>
    /// Holds the three setting assets assigned to one screen count of one product.
    /// </summary>
    [Serializable]
    public class ScreenDataModifier
    {
        [SerializeField]
        ScreenNumberSetting screenNumberSetting;

        [SerializeField]
        LogicCamerasConfigurableSetting logicCamerasConfigurableSetting;

        [SerializeField]
        SpecialScreenConfigurableSetting specialScreenConfigurableSetting;

        #region PROPERTIES
        public ScreenNumberSetting ScreenNumberConfigurableSetting
        {
            get
            {
                return screenNumberSetting;
            }

            set
            {
                screenNumberSetting = value;
            }
        }

        public LogicCamerasConfigurableSetting LogicCamerasConfigurableSetting
        {
            get
            {
                return logicCamerasConfigurableSetting;
            }

            set
            {
                logicCamerasConfigurableSetting = value;
            }
        }

        public SpecialScreenConfigurableSetting SpecialScreenConfigurableSetting
        {
            get
            {
                return specialScreenConfigurableSetting;
            }

            set
            {
                specialScreenConfigurableSetting = value;
            }
        } 
        #endregion

        /// <summary>
        /// Tests the fields in a fixed order and returns the first assigned one that is a T. An
        /// unassigned field fails the is test, so a request whose matching field is null falls
        /// through to default(T). For example, GetSetting&lt;LogicCamerasConfigurableSetting&gt;()
        /// passes over screenNumberSetting and returns the camera asset.
        /// </summary>
        public T GetSetting<T>() where T : ScriptableObject
        {
            if(this.screenNumberSetting is T)
            {
                return this.screenNumberSetting as T;
            }

            if (this.logicCamerasConfigurableSetting is T)
            {
                return this.logicCamerasConfigurableSetting as T;
            }

            if (this.specialScreenConfigurableSetting is T)
            {
                return this.specialScreenConfigurableSetting as T;
            }

            return default(T);
        }
    }
}
