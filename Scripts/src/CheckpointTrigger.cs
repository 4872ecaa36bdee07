/*
 * Reports each collider entering this trigger to the parent's FinishHit or CheckpointHit, passing
 * Order.
 */
using UnityEngine;

public class CheckpointTrigger : MonoBehaviour {
	
	public int Order;
	
	public bool IsFinish;
	
	void OnTriggerEnter(Collider col){
		
		if(!IsFinish){
			transform.parent.SendMessage("CheckpointHit", Order);
		} else {
			transform.parent.SendMessage("FinishHit", Order);
		}
		
	}
	
}
