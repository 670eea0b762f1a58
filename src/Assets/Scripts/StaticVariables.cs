/*
 * Holds the survived time in a static field, which outlives scene loads.
 */
using UnityEngine;

public class StaticVariables : MonoBehaviour
{
    public static int Time;
}
