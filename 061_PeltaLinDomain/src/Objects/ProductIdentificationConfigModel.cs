/*
 * Product-identification settings: on/off flag, model name, identification type, cloud engine,
 * picture-collection flag and an integer threshold.
 */
using System;

namespace PeltaLin.Domain.Objects
{
    [Serializable]
    public class ProductIdentificationConfigModel
    {
        public int IsOpen { get; set; }

        public string ModelName { get; set; }
        
        public int IdentificationType { get; set; }

        public string CloudEngine { get; set; }
        
        public int IsCollectPicture { get; set; }

        public int Threshold { get; set; }
    }
}
