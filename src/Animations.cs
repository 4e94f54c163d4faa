using System;
using UnityEngine;

/// <summary>
/// The rider's clips, set in the inspector of each kart's CarUserControl.
/// </summary>
[Serializable]
public class Animations
{
    public AnimationClip left;
    public AnimationClip right;
    public AnimationClip Still;
}
