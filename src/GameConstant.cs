/*
 * Static flags and counters shared across scripts and scenes.
 */
using UnityEngine;

public class GameConstant : MonoBehaviour
{
    public static int counter;
    public static bool soomlaInit = false;
}
