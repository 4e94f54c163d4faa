/*
 * Supplies hard-coded spawn layouts for each Track value: a player position and rotation plus
 * positions for the other karts. GetStartPositionAndRotation builds a fresh PositionsAndRotations
 * on each call, so callers may change the result freely. Tracks 1 to 12 each give five other
 * positions, which with the player form a grid of two lanes of three slots. MP1 to MP5 give a
 * single position beside the player. A Track value with no case returns the constructor defaults:
 * zero vectors and an empty list.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrackStartPositions : MonoBehaviour {

    /// <summary>
    /// Static, so it is called on the class without an instance. The switch has no default, so
    /// callers should handle an empty StartPositions rather than assume five entries.
    /// </summary>
    public static PositionsAndRotations GetStartPositionAndRotation(Track track) 
    {
        PositionsAndRotations positionsAndRotations = new PositionsAndRotations();
        switch (track)
        {
            // Grid example: one lane at z 2.95 with slots at x 43.46, 33.57 and 24.12, about 10
            // apart; the player's lane at z -2 holds slots at 43.56 and 33.62. The player fills
            // the last slot at x 23.73, the smallest x. List order runs through the other lane
            // first, starting from the largest x, then the player's lane.
            case Track.Track1:
                positionsAndRotations.PlayerPosition = new Vector3(23.73f, 3.4f, -2);
                positionsAndRotations.PlayerRotation = new Vector3(0, 90, 0);
                positionsAndRotations.StartPositions.Add(new Vector3(43.46f, 3.4f, 2.95f));
                positionsAndRotations.StartPositions.Add(new Vector3(33.57f, 3.4f, 2.95f));
                positionsAndRotations.StartPositions.Add(new Vector3(24.12f, 3.4f, 2.95f));
                positionsAndRotations.StartPositions.Add(new Vector3(43.56f, 3.4f, -2f));
                positionsAndRotations.StartPositions.Add(new Vector3(33.62f, 3.4f, -2f));
                break;

            // Same layout moved: lanes at z 2.6 and -1.34 and slots at x -26.93, -37.03 and
            // -46.97, with the player again at the smallest x, -46.97.
            case Track.Track2:
                positionsAndRotations.PlayerPosition = new Vector3(-46.97f, 0.05f, -1.34f);
                positionsAndRotations.PlayerRotation = new Vector3(0, 90, 0);
                positionsAndRotations.StartPositions.Add(new Vector3(-26.93f, 0.05f, 2.6f));
                positionsAndRotations.StartPositions.Add(new Vector3(-37.03f, 0.05f, 2.6f));
                positionsAndRotations.StartPositions.Add(new Vector3(-46.97f, 0.05f, 2.6f));
                positionsAndRotations.StartPositions.Add(new Vector3(-26.93f, 0.05f, -1.34f));
                positionsAndRotations.StartPositions.Add(new Vector3(-37.03f, 0.05f, -1.34f));
                break;

            // Heights differ slightly between slots here (0.15 and 0.20), so y is not constant
            // within a track.
            case Track.Track3:
                positionsAndRotations.PlayerPosition = new Vector3(-28.59f, 0.15f, -1.88f);
                positionsAndRotations.PlayerRotation = new Vector3(0, 90, 0);
                positionsAndRotations.StartPositions.Add(new Vector3(-8.51f, 0.15f, 2.0f));
                positionsAndRotations.StartPositions.Add(new Vector3(-18.9f, 0.20f, 2.0f));
                positionsAndRotations.StartPositions.Add(new Vector3(-28.59f, 0.20f, 2.0f));
                positionsAndRotations.StartPositions.Add(new Vector3(-8.51f, 0.15f, -1.88f));
                positionsAndRotations.StartPositions.Add(new Vector3(-18.9f, 0.15f, -1.88f));
                break;

            // Mirrored case: rotation y is -90, the player sits at the largest x, 28.74, and index
            // 0 is at x 8.87. The other lane is at negative z, so list order still starts in the
            // lane away from the player.
            case Track.Track4:
                positionsAndRotations.PlayerPosition = new Vector3(28.74f, 0.15f, 1.99f);
                positionsAndRotations.PlayerRotation = new Vector3(0, -90, 0);
                positionsAndRotations.StartPositions.Add(new Vector3(8.87f, 0.15f, -2.013f));
                positionsAndRotations.StartPositions.Add(new Vector3(18.86f, 0.15f, -2.01f));
                positionsAndRotations.StartPositions.Add(new Vector3(28.57f, 0.15f, -2.01f));
                positionsAndRotations.StartPositions.Add(new Vector3(8.87f, 0.15f, 1.987f));
                positionsAndRotations.StartPositions.Add(new Vector3(18.83f, 0.15f, 1.99f));
                break;

            case Track.Track5:
                positionsAndRotations.PlayerPosition = new Vector3(-29.33f, 0.15f, -1.96f);
                positionsAndRotations.PlayerRotation = new Vector3(0, 90, 0);
                positionsAndRotations.StartPositions.Add(new Vector3(-8.77f, 0.15f, 2.0f));
                positionsAndRotations.StartPositions.Add(new Vector3(-18.85f, 0.15f, 2.0f));
                positionsAndRotations.StartPositions.Add(new Vector3(-29.33f, 0.15f, 2.0f));
                positionsAndRotations.StartPositions.Add(new Vector3(-8.77f, 0.15f, -1.96f));
                positionsAndRotations.StartPositions.Add(new Vector3(-18.8f, 0.15f, -1.96f));
                break;

            case Track.Track6:
                positionsAndRotations.PlayerPosition = new Vector3(-28.82f, 0.15f, -1.98f);
                positionsAndRotations.PlayerRotation = new Vector3(0, 90, 0);
                positionsAndRotations.StartPositions.Add(new Vector3(-8.95f, 0.15f, 2.0f));
                positionsAndRotations.StartPositions.Add(new Vector3(-18.8f, 0.15f, 2.0f));
                positionsAndRotations.StartPositions.Add(new Vector3(-28.84f, 0.15f, 2.0f));
                positionsAndRotations.StartPositions.Add(new Vector3(-8.95f, 0.15f, -1.98f));
                positionsAndRotations.StartPositions.Add(new Vector3(-18.8f, 0.15f, -1.98f));
                break;

            case Track.Track7:
                positionsAndRotations.PlayerPosition = new Vector3(-28.89f, 0.15f, -1.9f);
                positionsAndRotations.PlayerRotation = new Vector3(0, 90, 0);
                positionsAndRotations.StartPositions.Add(new Vector3(-8.71f, 0.15f, 2.0f));
                positionsAndRotations.StartPositions.Add(new Vector3(-18.82f, 0.15f, 2.0f));
                positionsAndRotations.StartPositions.Add(new Vector3(-28.75f, 0.15f, 2.0f));
                positionsAndRotations.StartPositions.Add(new Vector3(-8.71f, 0.15f, -1.9f));
                positionsAndRotations.StartPositions.Add(new Vector3(-18.78f, 0.15f, -1.9f));
                break;

            // This grid sits below zero height, at y -0.61 to -0.63.
            case Track.Track8:
                positionsAndRotations.PlayerPosition = new Vector3(-28.94f, -0.63f, -1.88f);
                positionsAndRotations.PlayerRotation = new Vector3(0, 90, 0);
                positionsAndRotations.StartPositions.Add(new Vector3(-9.05f, -0.61f, 2.08f));
                positionsAndRotations.StartPositions.Add(new Vector3(-18.87f, -0.61f, 2.08f));
                positionsAndRotations.StartPositions.Add(new Vector3(-28.9f, -0.61f, 2.08f));
                positionsAndRotations.StartPositions.Add(new Vector3(-8.88f, -0.61f, -1.88f));
                positionsAndRotations.StartPositions.Add(new Vector3(-18.87f, -0.61f, -1.88f));
                break;

            case Track.Track9:
                positionsAndRotations.PlayerPosition = new Vector3(-28.86f, 0.15f, -1.97f);
                positionsAndRotations.PlayerRotation = new Vector3(0, 90, 0);
                positionsAndRotations.StartPositions.Add(new Vector3(-8.76f, 0.15f, 2.0f));
                positionsAndRotations.StartPositions.Add(new Vector3(-18.69f, 0.15f, 2.0f));
                positionsAndRotations.StartPositions.Add(new Vector3(-28.78f, 0.15f, 2.0f));
                positionsAndRotations.StartPositions.Add(new Vector3(-8.76f, 0.15f, -1.97f));
                positionsAndRotations.StartPositions.Add(new Vector3(-18.73f, 0.15f, -1.97f));
                break;

            // Lower still at y -2.35, with lanes at z 1.86 and -2.15, about 4 apart.
            case Track.Track10:
                positionsAndRotations.PlayerPosition = new Vector3(-30.8f, -2.35f, -2.15f);
                positionsAndRotations.PlayerRotation = new Vector3(0, 90, 0);
                positionsAndRotations.StartPositions.Add(new Vector3(-10.76f, -2.35f, 1.86f));
                positionsAndRotations.StartPositions.Add(new Vector3(-20.73f, -2.35f, 1.86f));
                positionsAndRotations.StartPositions.Add(new Vector3(-30.8f, -2.35f, 1.86f));
                positionsAndRotations.StartPositions.Add(new Vector3(-10.76f, -2.35f, -2.15f));
                positionsAndRotations.StartPositions.Add(new Vector3(-20.72f, -2.35f, -2.15f));
                break;

            case Track.Track11:
                positionsAndRotations.PlayerPosition = new Vector3(-28.79f, 0.0f, -2.0f);
                positionsAndRotations.PlayerRotation = new Vector3(0, 90, 0);
                positionsAndRotations.StartPositions.Add(new Vector3(-8.44f, 0.0f, 1.96f));
                positionsAndRotations.StartPositions.Add(new Vector3(-18.54f, 0.0f, 1.96f));
                positionsAndRotations.StartPositions.Add(new Vector3(-28.46f, 0.0f, 1.96f));
                positionsAndRotations.StartPositions.Add(new Vector3(-8.44f, 0.0f, -2.0f));
                positionsAndRotations.StartPositions.Add(new Vector3(-18.65f, 0.0f, -2.0f));
                break;

            // The grid is moved further along x, to about -60 to -80, keeping the roughly 10-unit
            // slot spacing.
            case Track.Track12:
                positionsAndRotations.PlayerPosition = new Vector3(-80.07f, 0.15f, -1.93f);
                positionsAndRotations.PlayerRotation = new Vector3(0, 90, 0);
                positionsAndRotations.StartPositions.Add(new Vector3(-59.9791f, 0.15f, 2.0f));
                positionsAndRotations.StartPositions.Add(new Vector3(-70.04f, 0.15f, 2.0f));
                positionsAndRotations.StartPositions.Add(new Vector3(-80.11f, 0.15f, 2.0f));
                positionsAndRotations.StartPositions.Add(new Vector3(-59.98f, 0.15f, -1.93f));
                positionsAndRotations.StartPositions.Add(new Vector3(-70.07f, 0.15f, -1.93f));
                break;

            // Each MP entry places one other kart beside the player. It is offset in z when
            // rotation y is 90 or -90 and in x when it is 0; here z 9.04 against 5.77, 3.27 apart.
            case Track.MP1:
                positionsAndRotations.PlayerPosition = new Vector3(-18.86f, 1.95f, 9.04f);
                positionsAndRotations.PlayerRotation = new Vector3(0, 90, 0);
                positionsAndRotations.StartPositions.Add(new Vector3(-18.86f, 1.95f, 5.77f));
                break;

            // Rotation 0, so the pair is offset in x instead: 43.17 against 47.37, 4.2 apart.
            case Track.MP2:
                positionsAndRotations.PlayerPosition = new Vector3(43.17f, -0.65f, 151.39f);
                positionsAndRotations.PlayerRotation = new Vector3(0, 0, 0);
                positionsAndRotations.StartPositions.Add(new Vector3(47.37f, -0.65f, 151.39f));
                break;

            // The player values keep full float precision while the other position is rounded; the
            // z gap is about 3.92.
            case Track.MP3:
                positionsAndRotations.PlayerPosition = new Vector3(29.57884f, 1.605423f, 230.4781f);
                positionsAndRotations.PlayerRotation = new Vector3(0, 90, 0);
                positionsAndRotations.StartPositions.Add(new Vector3(29.58f, 1.61f, 226.56f));
                break;

            // Rotation -90, with the other kart at the larger z, 48.22 against 44.41.
            case Track.MP4:
                positionsAndRotations.PlayerPosition = new Vector3(33.74001f, 1.932285f, 44.41188f);
                positionsAndRotations.PlayerRotation = new Vector3(0, -90, 0);
                positionsAndRotations.StartPositions.Add(new Vector3(33.74f, 1.97f, 48.22f));
                break;

            // Rotation 0 again, so the offset is in x: 4.41 against 8.58.
            case Track.MP5:
                positionsAndRotations.PlayerPosition = new Vector3(4.41f, 1.95f, 164.64f);
                positionsAndRotations.PlayerRotation = new Vector3(0, 0, 0);
                positionsAndRotations.StartPositions.Add(new Vector3(8.58f, 1.95f, 164.64f));
                break;
        }
        // Nothing is cached; each call returns a newly built object.
        return positionsAndRotations;
    }

	// Update is called once per frame
	void Update () {
	
	}
}

/// <summary>
/// Plain holder for one track's spawn data; all fields are public and can be changed.
/// </summary>
public class PositionsAndRotations
{
    public Vector3 PlayerPosition;
    /// <summary>
    /// A Vector3 rather than a Quaternion; every case above sets only its y component.
    /// </summary>
    public Vector3 PlayerRotation;
    public List<Vector3> StartPositions;

    /// <summary>
    /// Creates the list here so cases can Add to it directly, and a track with no case yields an
    /// empty list rather than null.
    /// </summary>
    public PositionsAndRotations() 
    {
        PlayerPosition = Vector3.zero;
        PlayerRotation = Vector3.zero;
        StartPositions = new List<Vector3>();
    }
}
