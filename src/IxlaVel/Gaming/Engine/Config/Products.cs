/*
 * Describes one purchasable product: a reference name, store IDs for iOS and Android, a type and
 * an app ID, all set to empty strings on construction.
 */
using UnityEngine;

namespace IxlaVel.Gaming.Engine.Config
{
    [System.Serializable]
    public class Products
    {
        public string RefName;
        public string ID_iOS;
        public string ID_Android;
        public string Type;
        public string AppID;

        public Products()
        {
            SetDefaults();
        }

        public void SetDefaults()
        {
            RefName = string.Empty;
            ID_iOS = string.Empty;
            ID_Android = string.Empty;
            Type = string.Empty;
            AppID = string.Empty;
        }
    }
}
