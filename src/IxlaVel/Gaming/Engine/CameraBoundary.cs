/*
 * Plain serializable data types. Buffer holds four edge offsets, Boundary holds a min and max
 * corner as 2D vectors, and Tags collects tag name strings as constants. None of them hold logic
 * beyond construction.
 */
using System;
using System.Security.Cryptography;
using System.Xml.Serialization; 
using System.Xml.XPath;
using UnityEngine;
using IxlaVel.Gaming.Engine.Config;

namespace IxlaVel.Gaming.Engine
{
	//This class is for store the camera boindary, the boindary is having 4 values , Left, Top, Right, Bottom
    /// <summary>
    /// Boundary Data
    /// </summary>
	[System.Serializable]
	public  class Buffer
    {
        public float Left;
        public float Right;
        public float Top;
        public float Bottom;
        public Buffer()
        {
            Left = 0;
            Right = 0;
            Top = 0;
            Bottom = 0;
        }
		
		/// <summary>
		/// Parameters run left, top, right, bottom, which differs from the field declaration order,
		/// so callers must pass values in parameter order.
		/// </summary>
		public Buffer(float left, float top, float right, float bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }
		
		/// <summary>
		/// Builds a new instance on every read, so a caller that changes the returned Buffer does
		/// not affect later reads.
		/// </summary>
		public static Buffer Zero
        {
            get
            {
                return new Buffer(0, 0, 0, 0);
            }
        }
    }
	
	[System.Serializable]
	public  class Boundary
    {
        public Vector2 Min = Vector2.zero;
        public Vector2 Max = Vector2.zero;
        public Boundary() { }
    }
	
	
    [System.Serializable]
	public class Tags
    {
        public const string UNTAGGED = "Untagged";
        public const string RESPAWN = "Respawn";
        public const string FINISH = "Finish";
        public const string EDITOR_ONLY = "EditorOnly";
        public const string DEFAULT_CAM = "MainCamera";
        public const string PLAYER = "Player";
        public const string GAME_CONTROLLERR = "GameController";
        public const string SHARECAM = "Sharecam";
        public const string GUI_CAM = "GUICamera";
        public const string TWITTER = "twitter";
        public const string FACEBOOK = "facebook";
        public const string MAIL = "mail";
        public const string BACK="back";
    }
}
