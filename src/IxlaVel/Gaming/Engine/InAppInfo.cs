/*
 * A serializable holder for a show-ads flag; `SetDefaults` turns ads on.
 */
using UnityEngine;

#region NameSpace

namespace IxlaVel.Gaming.Engine
{
    #region Component Properties

    [System.Serializable]
    public class InAppInfo
    {

        public bool IsShowAds;

        public void SetDefaults()
        {
            this.IsShowAds = true;
        }
    }

    #endregion
}

#endregion
