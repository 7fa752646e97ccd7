/*
 * Declares an empty MonoBehaviour; attaching it adds no behaviour.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class MyInputHandlerScript : MonoBehaviour
{
}
