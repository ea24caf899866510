/*
 * Turns the configured country, product model and compatible products into an ordered list of
 * variant names in "country_xx_product" form, where "xx" is a wildcard part. Parse must be called
 * before Variants is read. The order runs from most to least specific and ends with the
 * all-wildcard variant, and callers choose a variant by position in this list.
 */
using TellaDor.Configuration;
using System.Linq;
using UnityEngine;

namespace ResourceSystem.AssetBundleSystem.Tellador {
    public class VariantParser {
        /// <summary>
        /// Null until Parse runs.
        /// </summary>
        public string[] Variants { get; private set; }

        IConfiguration configuration;

        /// <summary>
        /// Placeholder for whichever part of a variant name is not specific.
        /// </summary>
        const string variantToken = "xx";

        const string key = "Configuration_Compatible_Bundle_Products";

        public VariantParser(IConfiguration configuration) {
            this.configuration = configuration;
        }

        public void Parse()
        {
            // Example: country "ES", product "P1", compatible ["P2"] gives es_xx_p1, xx_xx_p1,
            // es_xx_p2, xx_xx_p2, es_xx_xx, xx_xx_xx.
            Variants = ResolveVariants();
        }

        string[] ResolveVariants() {
            var common = new string[1];
            common[0] = CommonVariant();

            var countryVariants = GetCountryVariants(configuration.GetValue("Configuration_Country"));
            // A missing compatible-products key yields null here, so only the country and common
            // variants remain. Distinct keeps the first copy of each name, so the order of
            // priority holds.
            return (GetProductCountryVariants(configuration.GetValue("Configuration_Country")) ?? new string[0]).Concat(countryVariants).Concat(common).Distinct().ToArray();
           
        }

        string[] GetProductCountryVariants(string country)
        {
            string product;
            configuration.TryGetValue("Configuration_ProductModel", out product);

            string[] products;
            bool productsLoaded = configuration.TryGetValue(key, out products);

            if (!productsLoaded) {
                Debug.LogWarning($"{this} No está configurada la variable {key}");
                return null;
            }

            // Sorted by priority
            var variants = new System.Collections.Generic.List<string>();
            // Our own product, when set, comes first: product with country, then product alone.
            if (product != null) {
                // Skipped when the product model is not set, leaving only the compatible products.
                variants.Add(ProductCountryVariant(country, product));
                variants.Add(ProductVariant(product));
            }

            // First we give priority to products that do not have our product as compatible. They may have our country as compatible.
            for (var i = 0; i < products.Length; ++i) {
                // All country-specific product names come before any product-only name.
                variants.Add(ProductCountryVariant(country, products[i]));
            }

            foreach (var prod in products) {
                variants.Add(ProductVariant(prod));
            }

            return variants.ToArray();
        }

        /// <summary>
        /// Returns one name, the country with both other parts as wildcards, e.g. "ES" gives
        /// "es_xx_xx".
        /// </summary>
        string[] GetCountryVariants(string country)
        {
            var variants = new string[1];
            variants[0] = country;
           
            // We only format the variants according to our variant token
            for (var i = 0; i < variants.Length; ++i)
            {
                variants[i] = CountryVariant(variants[i]);
            }

            return variants;
        }

        // May be used for iterating over possible variants. It do not checks compatible products
        string[] GetProductVariants()
        {
            // Unlike GetProductCountryVariants, this adds the product model without a null check,
            // so ProductVariant would lowercase a null value.
            string produto;
            configuration.TryGetValue("Configuration_ProductModel", out produto);

            string[] products;
            bool productsLoaded = configuration.TryGetValue(key, out products);

            if (!productsLoaded) {
                Debug.LogWarning($"{this} No está configurada la variable {key}");
                return null;
            }

            // Slot 0 is the own product model and the compatible products follow in configured
            // order, all with wildcard country.
            var variants = new string[products.Length + 1];
            variants[0] = produto;

            for (var i = 1; i < products.Length + 1; ++i)
            {
                variants[i] = products[i - 1];
            }

            // We only format the variants according to our variant token
            for (var i = 0; i < variants.Length; ++i)
            {
                variants[i] = ProductVariant(variants[i]);
            }

            return variants;
        }



        string CountryVariant(string country) {
            return VariantInTokenFormat(country, variantToken, variantToken);
        }

        string ProductVariant(string product) {
            return VariantInTokenFormat(variantToken, variantToken, product);
        }

        string CommonVariant() {
            return VariantInTokenFormat(variantToken, variantToken, variantToken);
        }

        string ProductCountryVariant(string country, string product) {
            return VariantInTokenFormat(country, variantToken, product);
        }

        /// <summary>
        /// Each part is lowercased and the parts are joined with underscores; ("ES", "xx", "P1")
        /// gives "es_xx_p1".
        /// </summary>
        string VariantInTokenFormat(string language, string unknown, string product) {
            language = language.ToLower();
            unknown = unknown.ToLower();
            product = product.ToLower();

            return string.Format("{0}_{1}_{2}", language, unknown, product);
        }
    }
}
