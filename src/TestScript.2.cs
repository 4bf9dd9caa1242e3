using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Holds no members.
/// </summary>
public class TestScript : MonoBehaviour
{
}
