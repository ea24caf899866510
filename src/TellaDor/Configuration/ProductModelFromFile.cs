/*
 * Builds a product's parameter map from XML files under
 * Application.dataPath/configuration/products by layering up to three files: a root product named
 * by the Product_Root parameter, the product's own file, and an optional per-country file. Each
 * layer is combined with MergeLeft, the later file passed as the argument, and the result is held
 * by the model. Save writes the map's values back as a Param array under a product root element.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor.Configuration
{
	public class ProductModelFromFile : IProductModel
	{
		private const string ROOT_XML_TAG ="product";

		private Dictionary<string, Param> _productConfigParameters;

		public Dictionary<string, Param> ProductConfigParameters {
			get{ return _productConfigParameters; }
		}

		public ProductModelFromFile(Dictionary<string, Param> overrideValuesOfKeys) 
		{
			_productConfigParameters = overrideValuesOfKeys;
		}

		/// <summary>
		/// Example: product "x" and country "es" read product_config_x.xml and, if present,
		/// byproductsByCountry/product_config_x_es.xml.
		/// </summary>
		public static ProductModelFromFile Load(string product, string country)
		{
			string _productFilePath = Application.dataPath + "/configuration/products/product_config_" + product + ".xml";
			string _productByCountryFilePath = Application.dataPath 
				+ "/configuration/products/byproductsByCountry/product_config_" + product + "_" + country + ".xml";

			var _baseProductConfigParams = ParamUtils.LoadParamFile(_productFilePath, ROOT_XML_TAG);

			Dictionary<string, Param> _basedProductConfigParams = null;
			Dictionary<string, Param>  _finalProductConfigParams = null;

			//--------------
			//Is there inheritance?
			//--------------
			Param _productRoot;
			// The root file is loaded only when Product_Root exists and names another product; a
			// product naming itself as root uses its own file alone.
			if(_baseProductConfigParams.TryGetValue("Product_Root", out _productRoot) && !_productRoot.value.Equals(product)) {
				
				string _basedProductFilePath = Application.dataPath + "/configuration/products/product_config_" 
					+ _productRoot.value + ".xml";
				
				_basedProductConfigParams = ParamUtils.LoadParamFile(_basedProductFilePath, ROOT_XML_TAG);
				
				_finalProductConfigParams = _basedProductConfigParams.MergeLeft(_baseProductConfigParams);
			}
			
			//--------------
			//Additional country customization?
			//--------------
			if(File.Exists(_productByCountryFilePath)) {
				
				var _productByCountryParams = ParamUtils.LoadParamFile(_productByCountryFilePath, ROOT_XML_TAG);
				
				// The country file is merged onto the inherited result when one was built,
				// otherwise onto the product's own parameters.
				var _countryCustomProductConfigParams = (_finalProductConfigParams ?? _baseProductConfigParams)
					.MergeLeft(_productByCountryParams);
				
				_finalProductConfigParams = _countryCustomProductConfigParams;
			}
			
			//--------------
			//We dont want to change the product, if we don't have inheritance or byproduct params, so we return original product
			//--------------
			return new ProductModelFromFile(_finalProductConfigParams??_baseProductConfigParams);

		}

		public static void Save (ProductModelFromFile product, string path)
		{
			var _stream = new FileStream (path, FileMode.Create);
			// The root element is renamed to product, the same tag Load passes to LoadParamFile.
			XmlSerializer _serializer = new XmlSerializer(typeof(Param[]), new XmlRootAttribute(ROOT_XML_TAG));
			
			// Only the dictionary values are written; FileMode.Create replaces any existing file.
			_serializer.Serialize(_stream, product.ProductConfigParameters.Select(obj => obj.Value).ToArray());
			_stream.Flush();
			_stream.Close();
		}
	}

}
