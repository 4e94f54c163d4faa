/*
 * Holds credentials and display info for one platform entry. SetDefult resets all six strings to
 * empty, and the constructor calls it, so no field starts null.
 */
using UnityEngine;

namespace IxlaVel.Gaming.Engine.Config
{
    [System.Serializable]
    public class Media
    {
        public string Plateform;
        public string DisplayName;
        public string AppID;
        public string AppSecret;
        public string ConsumerKey;
        public string ConsumerSecret;
        public Media()
        {
            SetDefult();
        }
        public void SetDefult()
        {
            Plateform = string.Empty;
            DisplayName = string.Empty;
            AppID = string.Empty;
            AppSecret = string.Empty;
            ConsumerKey = string.Empty;
            ConsumerSecret = string.Empty;
        }
    }
}
