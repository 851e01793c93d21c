/*
 * Declares an empty component that adds no behaviour of its own to its object.
 */
using UnityEngine;

[System.Serializable]
public class BlockerColliderCheck : MonoBehaviour {
}
