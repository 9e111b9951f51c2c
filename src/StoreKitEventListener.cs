/*
 * Declares an empty MonoBehaviour with no members of its own.
 */
using UnityEngine;
using Prime31;


public class StoreKitEventListener : MonoBehaviour
{
}
