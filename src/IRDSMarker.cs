/*
 * Stores a marker's 2D position and a second 2D offset, both starting at zero.
 */
using UnityEngine;

public class IRDSMarker : MonoBehaviour {

	public Vector2 position = Vector2.zero;
	public Vector2 offset2 = Vector2.zero;
}
