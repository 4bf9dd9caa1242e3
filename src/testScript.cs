/*
 * Declares a component holding two direction values; the predefined one defaults to posLeft.
 */
using UnityEngine;

public class testScript : MonoBehaviour
{
    public directions currentDirection;
    public directions predefinedDirection = directions.posLeft;

    public enum directions
    {
        negLeft,
        posLeft,
        jump,
        initialWaypoint
    }
}
