/*
 * Eases the main camera each frame toward a point behind and above this object and aims it ahead
 * of the player; Start must cache both transforms before LateUpdate runs.
 */
using UnityEngine;

using UnityToolbag;

public class CameraControl : CacheBehaviour {
	public GameObject Player;
	private Transform _camTransform;
	private Transform _playerTransform;
	
	public float CameraBias = 0.85f;
	public float CameraBack = 16;
	public float CameraUp = 8;
	public float Forward = 20;
	
	#region Functions
	
	private void Start(){
		_camTransform = Camera.main.transform;
		_playerTransform = Player.transform;
	}
	
	private void  LateUpdate (){
		var from = _camTransform.position;
		
		var to = transform.position - transform.forward * 2 * CameraBack + Vector3.up*CameraUp;
		// With the default bias 0.85, the target lies 85% of the way from the camera's current
		// position to the ideal spot.
		var camTarget = to*CameraBias + from * (1-CameraBias);
		_camTransform.position = Vector3.Lerp(from, camTarget, Time.deltaTime);
		
		var camLookTarget = _playerTransform.position + _playerTransform.forward*Forward * CameraBias;
		
		_camTransform.LookAt(camLookTarget);
	}
	#endregion
}
