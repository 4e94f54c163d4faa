/*
 * Builds offset copies of a waypoint path once, at Start. For each selected side it creates a
 * child group and clones every child of CenterPath into it, shifting each clone sideways by
 * Distance along the clone's own right axis: negative for the left group, positive for the right.
 * When GenReversedPath is set, clones are renamed in reverse order and turned 180 degrees.
 */
using UnityEngine;

/// <summary>
/// LeftRight creates both groups.
/// </summary>
public enum GenPathSide
{
    Left,
    Right,
    LeftRight
}

public class PathGenerator : MonoBehaviour
{

    public GenPathSide GenPathAt;
    public Transform CenterPath;
    /// <summary>
    /// Sideways offset for the clones. Translate uses the clone's local space, so it follows each
    /// waypoint's own orientation.
    /// </summary>
    public float Distance;
    public bool GenReversedPath;

    private Transform leftPath;
    private Transform rightPath;
    private float totalWayPoints;
    private float newIndex;
    private string newName;


    // Use this for initialization
    void Start()
    {
        // The child count is read once and used by PrepareWayPoint to reverse the numeric names.
        totalWayPoints = CenterPath.childCount;


        //Spawn LeftPath
        if (GenPathAt == GenPathSide.Left || GenPathAt == GenPathSide.LeftRight)
        {
            GameObject create = new GameObject("BestPath_1");
            leftPath = create.transform;
            leftPath.parent = transform;

            leftPath.position = CenterPath.position;

            foreach (Transform child in CenterPath)
            {
                // A bias of -1 moves clones left, and they keep their names without a suffix.
                PrepareWayPoint(leftPath, child, -1);
            }
        }

        //Spawn RightPath
        if (GenPathAt == GenPathSide.Right || GenPathAt == GenPathSide.LeftRight)
        {
            GameObject x = new GameObject("BestPath_2");
            rightPath = x.transform;
            rightPath.parent = transform;

            rightPath.position = CenterPath.position;

            foreach (Transform child in CenterPath)
            {
                PrepareWayPoint(rightPath, child, 1);
            }


        }


    }

    /// <summary>
    /// When reversed, any name other than "00" is parsed as an integer and subtracted from the
    /// child count. With 10 children, "03" becomes 7 and is padded to "07"; "00" stays "00". A
    /// non-numeric name makes int.Parse throw. Right-side clones get " 1" appended, for example "07
    /// 1".
    /// </summary>
    private void PrepareWayPoint(Transform group, Transform wayPoint, float bias)
    {
        Transform pf = Instantiate(wayPoint, wayPoint.position, wayPoint.rotation) as Transform;
        pf.parent = group;

        newName = wayPoint.name;

        if (wayPoint.name != "00" && GenReversedPath)
        {

            newIndex = totalWayPoints - int.Parse(wayPoint.name);
            newName = (newIndex < 10 ? "0" : string.Empty) + newIndex;
        }

        pf.name = newName + (bias < 0 ? string.Empty : " 1");
        // The offset is applied before the 180-degree turn, so the clone moves along the source
        // waypoint's right axis.
        pf.Translate(Vector3.right * Distance * bias);

        if (GenReversedPath)
        {
            pf.Rotate(Vector3.up, 180);
        }

    }


}
