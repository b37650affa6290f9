using UnityEngine;
using DG.Tweening;

public class SmoothCameraControl : MonoBehaviour {

	public float interpVelocity;
	public float minDistance;
	public float followDistance;
	public GameObject target;
	public Vector3 offset;
	private Vector3 targetPos;
	public bool isMapCam;
	private Vector3 camOffset;
	private Vector3 lookDir;

	public enum CameraStates {
		Tracking,
		Main
	};

	public CameraStates state;

	void Start () 
	{
	}
	
	// Called every fixed physics step
	void FixedUpdate () 
	{
		if (target)
		{
			Vector3 posNoZ = transform.position;
			// Copying the target's z plus the offset's makes the direction purely x/y, so the
			// camera never moves along z toward the target.
			posNoZ.z = target.transform.position.z + offset.z;

			Vector3 targetDirection = (target.transform.position + offset - posNoZ);

			// Speed scales with distance, so each step covers a fixed share of the gap: with a gap
			// of 10 and a 0.02 step, the step is 10*5*0.02 = 1 unit, and the Lerp below moves 95%
			// of it.
			interpVelocity = targetDirection.magnitude * 5f;

			targetPos = transform.position + (targetDirection.normalized * interpVelocity * Time.fixedDeltaTime); 

			// The step aims at target + offset, so the camera settles at offset from the target in
			// x and y and keeps its own z.
			transform.position = Vector3.Lerp( transform.position, targetPos, 0.95f);

		}

	}
}
