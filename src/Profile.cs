/*
 * Holds one player profile as a serializable record, with XmlSerializer attributes renaming some
 * fields, and fills in guest defaults on construction so that a new profile gets an identity,
 * empty lists and a progress file name taken from its email field.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Security.Cryptography;
using UnityEngine;

/// <summary>
/// This class holds the data of a player profile
/// </summary>
[Serializable]
public class Profile
{
    #region Attributes
    [XmlAttribute("ID")]
    public string UserID;
    public string FirstName;
    public string LastName;
    [XmlElement("EMail")]
    public string EMailID;
    [XmlAttribute("Created On")]
    public string CreateTime;
    [XmlAttribute("Last Paly")]
    public string LastPlayTime;
    [XmlAttribute("Last Login")]
    public string LastLoginTime;
    [XmlElement("Registered As")]
    public string RegType;
    public string IsVerified;
    [XmlElement("Registered From")]
    public string OS;
    public string Status;
    public string PhotoPath;
    public string PhotoUrl;
    public List<string> UniqueIDs;
    public bool IsPhotoDownloaded;
    public bool IsDownloaded;
    public List<int> NotificationIds;

    public string ProgressFileName
    {
        get
        {
            // Swaps every '@' for '+', so the default "PlayerProfile" passes through unchanged; a
            // null EMailID would throw here.
            return EMailID.Replace("@","+");
        }
    }


    #endregion
    #region Constructors
    //Creates a default profile
    public Profile()
    {
        SetDefault();
    }
    #endregion
    #region Private methods
    private void SetDefault()
    {
        // Unity's integer Random.Range excludes the upper bound, so the suffix runs from 1 to 999;
        // a roll of 42 gives "0042".
        UserID = "00"+UnityEngine.Random.Range(1,1000).ToString();
        FirstName = "Guest Player";
        LastName = String.Empty;
        EMailID = "PlayerProfile";
        // Stored as text in UTC with a three-letter month name, not as a DateTime.
        CreateTime = String.Format("{0:dd-MMM-yyyy HH:mm:ss}", DateTime.UtcNow);
        LastPlayTime = String.Empty;
        RegType = String.Empty;
        IsVerified = "No";
        UniqueIDs = new List<string>();
        NotificationIds = new List<int>();
        Status = "logout";
        IsDownloaded = false;
        OS = "Android";
    }
    #endregion
}
