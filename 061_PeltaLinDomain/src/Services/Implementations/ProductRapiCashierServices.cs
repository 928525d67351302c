/*
 * Copies every ProductRapiCashier record from the repository into a UTF-8 JSON file in the user's
 * Templates folder, and reads them back later. Backup and Restore share only the file path, so
 * Restore sees whatever the last Backup that had data wrote.
 */
using PeltaLin.Domain.Objects;
using PeltaLin.Domain.Repositories;
using PeltaLin.Domain.Repositories.Implementations;
using PeltaLin.Infrastructure;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PeltaLin.Domain.Services.Implementations
{
    public class ProductRapiCashierServices : IProductRapiCashierServices
    {
        public void Backup()
        {
            var productReposity = ObjectsContainer.GetObject<IProductRapiCashierRepository>();
            var productRapiCashiers = productReposity.GetAll();
            // An empty or null list writes nothing, so an earlier backup file stays in place
            // instead of being replaced with an empty one.
            if (productRapiCashiers != null && productRapiCashiers.Count > 0)
            {
                string filepath = Environment.GetFolderPath(Environment.SpecialFolder.Templates) + "\\pospaltouchproductrapicashier.tmp";
                // FileMode.Create truncates an existing file, so each backup fully replaces the
                // previous one.
                using (FileStream stream = new FileStream(filepath, FileMode.Create, FileAccess.Write, FileShare.None))
                using (StreamWriter writer = new StreamWriter(stream, Encoding.UTF8))
                {
                    writer.Write(JsonConvert.SerializeObject(productRapiCashiers));
                    writer.Close();
                }
            }
        }

        public void Restore()
        {
            string filepath = Environment.GetFolderPath(Environment.SpecialFolder.Templates) + "\\pospaltouchproductrapicashier.tmp";
            // With no file, nothing happens. The file is not deleted after reading, so repeated
            // calls pass the same records to Add again.
            if (File.Exists(filepath))
            {
                using (FileStream stream = new FileStream(filepath, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                {
                    var productRapiCashiers = JsonConvert.DeserializeObject<List<ProductRapiCashier>>(reader.ReadToEnd());
                    reader.Close();
                    // A file that deserializes to null adds nothing to the repository.
                    if (productRapiCashiers != null)
                    {
                        ObjectsContainer.GetObject<IProductRapiCashierRepository>()
                            .Add(productRapiCashiers);

                    }
                }
            }
        }
    }
}
