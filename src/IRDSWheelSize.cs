/*
 * Draws a yellow wire sphere of the IRDSWheel tireRadius at this object in the editor.
 */
using UnityEngine;
public class IRDSWheelSize : MonoBehaviour {
	void OnDrawGizmos(){
		Gizmos.color = Color.yellow;
		Gizmos.DrawWireSphere(transform.position, transform.GetComponent<IRDSWheel>().tireRadius);
	}
}
