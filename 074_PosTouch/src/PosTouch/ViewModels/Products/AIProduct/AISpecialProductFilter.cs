/*
 * Keeps a lookup from one product barcode to a partner barcode and answers whether a given barcode
 * has a partner that exists in the product database. The constructor fills the lookup first from a
 * fixed, edition-dependent set of paired barcodes and then from an optional text file, so a file
 * entry replaces a built-in pair with the same key. IsAISpecialProduct checks both the lookup and
 * the database, while GetAISpecialProductMap only reads the lookup.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Infrastructure;
using System;
using System.Collections.Generic;
using System.IO;

namespace PosTouch.ViewModels.Products.AIProduct
{
    public class AISpecialProductFilter
    {
        /// <summary>
        /// Keys and values are barcodes matched as exact, case-sensitive strings; the built-in
        /// pairs are entered in both directions so each barcode of a pair leads to the other.
        /// </summary>
        Dictionary<string, string> specialProductDictionary = new Dictionary<string, string>();
        public AISpecialProductFilter()
        {
            if (PosClientContext.ApplicationEdition == "PC_POS_Special_welvebex")
            {
                this.specialProductDictionary.Add("1100101", "1100102");
                this.specialProductDictionary.Add("1100102", "1100101");
                this.specialProductDictionary.Add("1100753", "1100769");
                this.specialProductDictionary.Add("1100769", "1100753");
                this.specialProductDictionary.Add("1100107", "1100108");
                this.specialProductDictionary.Add("1100108", "1100107");
                this.specialProductDictionary.Add("1100762", "1100198");
                this.specialProductDictionary.Add("1100198", "1100762");
                this.specialProductDictionary.Add("1100847", "1101017");
                this.specialProductDictionary.Add("1101017", "1100847");
            }

            // Runs after the built-in pairs so that file lines overwrite them through the indexer
            // instead of throwing on a duplicate key, as Add would.
            this.InitData();
        }

        private void InitData()
        {
            string filePath = "AIProductMapping.txt"; 
            string fileAbsolutePath = Path.Combine(Environment.CurrentDirectory, filePath);
            // A missing file is not an error; the lookup then holds only what the constructor
            // added.
            if (File.Exists(fileAbsolutePath))
            {
                string content = File.ReadAllText(fileAbsolutePath);
                string[] parts = content.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string line in parts)
                {
                    string trimedLine = line.Trim();
                    string[] maps = trimedLine.Split('=');
                    // Only lines with exactly one '=' are used, so a line such as "a=b=c" or one
                    // with no '=' is skipped; a later line with the same key replaces the earlier
                    // one.
                    if (maps.Length == 2)
                    {
                        string key = maps[0].Trim();
                        string value = maps[1].Trim();
                        this.specialProductDictionary[key] = value ;
                    }
                }
            }
        }

        public bool IsAISpecialProduct(string barCode)
        {
            // This guard keeps a null barcode away from TryGetValue, which throws on a null key.
            if (String.IsNullOrWhiteSpace(barCode))
                return false;

            string aiMapString = string.Empty;
            bool hasMapTip = this.specialProductDictionary.TryGetValue(barCode, out aiMapString);
            if (hasMapTip)
            {
                using (DBThreadConnection.GetThreadConnection(Databases.PosDb))
                {
                    var repository = ObjectsContainer.GetObject<IProductRepository>();
                    var products = repository.GetProductByBarcode(aiMapString);
                    // A mapping whose partner barcode has no product in the database does not
                    // count as special.
                    if (products == null)
                    {
                        hasMapTip = false;
                    }
                }
                return hasMapTip;
            }
            else
            {
                return false;
            }
        }

        public string GetAISpecialProductMap(string barCode)
        {
            string aiMapString = string.Empty;
            // Unlike IsAISpecialProduct this does not consult the database, and an unmapped
            // barcode yields an empty string rather than null.
            if (this.specialProductDictionary.TryGetValue(barCode, out aiMapString))
            {
                return aiMapString;
            }
            else
            {
                return "";
            }
        }
    }
}
