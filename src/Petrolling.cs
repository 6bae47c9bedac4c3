/*
 * Moves this object between randomly picked waypoints in 0.05-second steps scheduled by Invoke,
 * and broadcasts Walk, Idle, Run and Fire to its children. A Player-tagged collider entering the
 * trigger cancels patrol and starts a double-speed chase that fires when within 3 units; leaving
 * the trigger resumes patrol after 3 seconds. DeActMe and Death remove only this component.
 */
using UnityEngine;

public class Petrolling : MonoBehaviour {

	public Transform[] WayPoints;
	Transform target;
	int waypoint_Number;
	public float soldier_Speed;

	public Transform final_Target;

	void Start () {

		// The integer overload excludes the upper bound, so the index is valid; WayPoints must not
		// be empty.
		waypoint_Number = Random.Range(0 , WayPoints.Length);

		target = WayPoints[waypoint_Number];

		MoveToTarget();

		BroadcastMessage("Walk" , SendMessageOptions.DontRequireReceiver);

	}


	void RunP()
	{
	BroadcastMessage("Run" , SendMessageOptions.DontRequireReceiver);	
	}

	public void ChangeWayPoints()
	{
	BroadcastMessage("Walk" , SendMessageOptions.DontRequireReceiver);

	waypoint_Number = Random.Range(0 , WayPoints.Length);

	target = WayPoints[waypoint_Number];	

    MoveToTarget();

	}

	void MoveToTarget () {

		float distance = Vector3.Distance(transform.position , target.position);

		if(distance > 1.5f)
		{
	    transform.LookAt(WayPoints[waypoint_Number].position);		

		// Each step moves 0.05 × soldier_Speed every 0.05 s, so the speed is in units per second;
		// speed 2 gives 0.1 per step.
		transform.position = Vector3.MoveTowards(transform.position , target.position , 0.05f * soldier_Speed);		
		Invoke("MoveToTarget" , 0.05f);
		}
		else 
		{
			
			BroadcastMessage("Idle" , SendMessageOptions.DontRequireReceiver);	
		    // Within 1.5 units the soldier idles for 3 seconds before picking a new waypoint.
		    Invoke("ChangeWayPoints" , 3.0f);

		}
	}




	void EnemyFire()
	{
		transform.LookAt(target.position);

	    BroadcastMessage("Fire" , SendMessageOptions.DontRequireReceiver);
	}



	void DeActMe()
	{


		Destroy(this);


		print("deactpetrolling");
	}

	void Attack()
	{

		// Stops pending patrol steps so the patrol and the chase never move the object at once.
		if(IsInvoking("MoveToTarget"))
		{

		CancelInvoke("MoveToTarget");	
		
		}

		if(IsInvoking("ChangeWayPoints"))
		{
		CancelInvoke("ChangeWayPoints");	
		}

		RunP();

		target = final_Target;

		MoveToFinalTarget();

	}

	void MoveToFinalTarget()
	{
    float distance = Vector3.Distance(transform.position , target.position);

		if(distance > 3)
		{
				
		BroadcastMessage("Run" , SendMessageOptions.DontRequireReceiver);	
	    transform.LookAt(target.position);		

		transform.position = Vector3.MoveTowards(transform.position , target.position , 0.05f * soldier_Speed * 2);		
		Invoke("MoveToFinalTarget" , 0.05f);
		}
		else 
		{
			
		Invoke("EnemyFire" , 0.1f);
		// Within range it fires once and rechecks after a second, so it fires about once per
		// second.
		Invoke("MoveToFinalTarget" , 1f);

		}
	}


	void OnTriggerEnter(Collider col)
	{
	if(col.gameObject.tag == "Player")
	{
	final_Target = col.transform;
    Attack();
	}

	}

	void OnTriggerExit(Collider col)
	{
	if(col.gameObject.tag == "Player")
	{
		if(IsInvoking("MoveToFinalTarget"))
		{
	CancelInvoke("MoveToFinalTarget");
		}

	BroadcastMessage("Idle" , SendMessageOptions.DontRequireReceiver);
    Invoke("ChangeWayPoints" , 3.0f);
	}
	}

	void Death()
	{
	Destroy(this);

	print("Death DeAct");
	}
}
