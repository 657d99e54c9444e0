/*
 * Pushes wing lift and drag onto the nearest ancestor rigidbody at each physics step. Start finds
 * that body and computes the drag coefficient once, so later SetLiftCoefficient calls leave drag
 * unchanged.
 */
using UnityEngine;

public class IRDSWing : MonoBehaviour {
	Rigidbody rb;
	public float wingLiftCoefficient;
	public float dragCoefficient;
	
	public float area = 1;
	public float angle = 1;
	public float airDensity = 1.23f;


	public float GetLiftCoefficient(){
		return wingLiftCoefficient;	
	}

	public void SetLiftCoefficient(float Value){
		wingLiftCoefficient = Value;	
	}

	void Start(){
		Transform parent = transform;
		while(parent != null && parent.rigidbody == null){
			parent = parent.parent;	
		}
		if(parent != null){
			rb = parent.rigidbody;
		}
		
		// Drag grows with lift² × angle² / π; for example, lift coefficient 2 and angle 1 give 4/π
		// ≈ 1.27.
		dragCoefficient = (wingLiftCoefficient*wingLiftCoefficient*angle*angle)/Mathf.PI;
		dragCoefficient = Mathf.Abs(dragCoefficient);
	}
	
	void FixedUpdate(){
		// A zero time scale adds no forces.
		if(Time.timeScale!=0){
			if(rb != null){
				Vector3 localVelocity = rb.transform.InverseTransformDirection(rb.velocity);
				float sqrSpeed = rb.velocity.sqrMagnitude; 
				
				// Both forces scale with squared speed, so they vanish at rest.
				float dragForce = 0.5f * area * airDensity * dragCoefficient * sqrSpeed;
				
				float liftForce = angle*0.5f * area * airDensity * wingLiftCoefficient * sqrSpeed;
				
				if(!rb.isKinematic)
					rb.AddForceAtPosition(liftForce*transform.up, transform.position);
				
				// The wing's forward axis carries the drag, with its sign set against the body's
				// local forward velocity.
				if(!rb.isKinematic)
					rb.AddForceAtPosition(dragForce*transform.forward*Mathf.Sign(-localVelocity.z), transform.position);
			}
		}
	}
}
