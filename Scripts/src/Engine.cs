/*
 * Drives a wheeled rigidbody from the CurrentMotor and CurrentSteer inputs, which are set outside
 * this code. FixedUpdate applies motor torque from TorqueCurve according to the average
 * driven-wheel rpm, and also sets brakes, steering and downforce. Update places the wheel meshes,
 * sets grip from StiffnessCurve, shows the speed, sets the engine pitch and emits dirt on slip.
 * Both do nothing until IsEnabled is set. CheckSlipping changes the private side-friction
 * multipliers that SetStiffness reads, so slip found in one Update softens grip in the next.
 */
using System;
using Assets.Scripts;
using UnityEngine;
using UnityToolbag;
using UnityEngine.UI;

public class Engine : CacheBehaviour {
	#region Variables
	
	
	public bool IsEnabled;
	/// <summary>
	/// 1 drives the rear wheels, 2 the front wheels and 3 all four.
	/// </summary>
	public int DriveType = 1;
	
	public WheelCollider LFWheel;
	public WheelCollider RFWheel;
	public WheelCollider LBWheel;
	public WheelCollider RBWheel;
	
	public ParticleSystem LeftFrontDirt;  // Particle system to emit when wheels slip on mucky ground: e.g. snow/mud/wet track
	public ParticleSystem RightFrontDirt; // Particle system to emit when wheels slip on mucky ground: e.g. snow/mud/wet track
	public ParticleSystem LeftRearDirt;   // Particle system to emit when wheels slip on mucky ground: e.g. snow/mud/wet track
	public ParticleSystem RightRearDirt;  // Particle system to emit when wheels slip on mucky ground: e.g. snow/mud/wet track

	/// <summary>
	/// Threshold on the absolute forward slip above which CheckSlipping treats a wheel as spinning.
	/// </summary>
	public float       FrontFrictionSlip;

	public float       SideFrictionSlip;

	/// <summary>
	/// SteerMax is overwritten each Update from SteeringCurve and MotorMax each FixedUpdate from
	/// TorqueCurve, so values set in the Inspector are only starting values.
	/// </summary>
	public float SteerMax = 20;
	public float MotorMax = 20;
	public float BrakeMax = 50;
	
	/// <summary>
	/// Added once in Start to the rigidbody's computed centre of mass.
	/// </summary>
	public Vector3 CenterOfGravity = new Vector3(-0.1f, -0.45f, 0);
	/// <summary>
	/// Base multipliers; the private copies below are the working values that slip lowers and
	/// restores.
	/// </summary>
	public float FWFrontFrictionMulti = 1;
	public float BWFrontFrictionMulti = 1;
	public float FWSideFrictionMulti = 0.99f;
	public float BWSideFrictionMulti = 0.99f;

	public Transform LFWheelModel;
	public Transform RFWheelModel;
	public Transform LBWheelModel;
	public Transform RBWheelModel;
	
	public AnimationCurve TorqueCurve;
	public AnimationCurve StiffnessCurve;
	public AnimationCurve SteeringCurve;

	public float RPM;
	
	public Text GUISpeed;

	public float CurrentSteer;
	public float CurrentMotor;
	public float CurrentBrake;
	#endregion

	private float _fwFrontFrictionMulti;
	private float _bwFrontFrictionMulti;
	private float _fwSideFrictionMulti;
	private float _bwSideFrictionMulti;

	private Texture2D _trackTex;
	private AudioSource _engineSound;

	#region Functions
	void  Start ()
	{
		_engineSound = GetComponent<AudioSource>();
		_engineSound.pitch = 0.4f;

		if (PlayerDataManager.PData.SoundsOn)
		{
			_engineSound.Play();
		}
		else
		{
			_engineSound.Stop(); 
		}

		_trackTex = (Texture2D)GameObject.Find("Track").renderer.material.mainTexture;
		
		this._fwFrontFrictionMulti = FWFrontFrictionMulti;
		this._bwFrontFrictionMulti = BWFrontFrictionMulti;
		this._fwSideFrictionMulti = FWSideFrictionMulti;
		this._bwSideFrictionMulti = BWSideFrictionMulti;

		// centerOfMass is a Vector3 struct, so it is read, changed and written back.
		Vector3 com = rigidbody.centerOfMass;
		com += CenterOfGravity;
		rigidbody.centerOfMass = com;

        try
        {
			GUISpeed = GameObject.Find("SpeedTxt").GetComponent<Text>();
		}
		catch (Exception)
		{
			Debug.LogError("gui texts not set");
		}

		LeftFrontDirt.enableEmission = false;
		RightFrontDirt.enableEmission = false;
		LeftRearDirt.enableEmission = false;
		RightRearDirt.enableEmission = false;
	}
	
	/// <summary>
	/// Averages the rpm of the driven wheels only. Example with DriveType 3 and wheels at 100, 100,
	/// 120 and 120: 440 / 4 = 110.
	/// </summary>
	float GetRPM(){
		float rpm = 0;
		int count = 0;
		
		if(DriveType == 1 || DriveType == 3){
			rpm = RBWheel.rpm + LBWheel.rpm;
			count = 2;
		}

		if (DriveType == 2 || DriveType == 3){
			rpm += RFWheel.rpm + LFWheel.rpm;
			count += 2;
		}
		
		return rpm/count;
	}
	
	
	void  FixedUpdate (){
        if (!IsEnabled)return;

		float rpm = GetRPM();
		// Curves are keyed by rpm/10 rounded up; rpm 95 gives ceil(9.5) = 10.
		int rpmCatch = (int)Mathf.Ceil(rpm/10);
		MotorMax = TorqueCurve.Evaluate(rpmCatch)*5f;

		if(DriveType == 1 || DriveType == 3){
			// Single-axle drive doubles each wheel's torque, so the total is 4 × MotorMax ×
			// CurrentMotor for every drive type.
			LBWheel.motorTorque = MotorMax*CurrentMotor*(DriveType == 1 ? 2 : 1);
			RBWheel.motorTorque = MotorMax*CurrentMotor*(DriveType == 1 ? 2 : 1);
		}
		
		if (DriveType == 2 || DriveType == 3){
			LFWheel.motorTorque = MotorMax*CurrentMotor*(DriveType == 2 ? 2 : 1);
			RFWheel.motorTorque = MotorMax*CurrentMotor*(DriveType == 2 ? 2 : 1);
		}

		// Brakes act on the rear wheels only.
		LBWheel.brakeTorque = BrakeMax*CurrentBrake;
		RBWheel.brakeTorque = BrakeMax*CurrentBrake;
		
		LFWheel.steerAngle = SteerMax*CurrentSteer;
		RFWheel.steerAngle = SteerMax*CurrentSteer;

		// Downforce grows with the square of speed: at 10 m/s it is 100 / 2 = 50 along the car's
		// down direction.
		rigidbody.AddForce(-transform.up * (rigidbody.velocity.sqrMagnitude/2));
	}


	void  Update (){
        if (!IsEnabled)return;

		// Brakes come on whenever there is no throttle. CurrentBrake is set to BrakeMax, so the
		// torque becomes BrakeMax squared, which is 2500 with the default 50.
		CurrentBrake = (CurrentMotor == 0 ? BrakeMax : 0);
		
		CalculateWheelPosition (LBWheel, LBWheelModel);
		CalculateWheelPosition (RBWheel, RBWheelModel);
		CalculateWheelPosition (LFWheel, LFWheelModel);
		CalculateWheelPosition (RFWheel, RFWheelModel);
		
		float rpm = GetRPM();
		RPM = rpm;
		int rpmCatch = (int)Mathf.Ceil(rpm/10);

		// SetStiffness runs before CheckSlipping, so multipliers changed by slip take effect on
		// the next Update.
		SetStiffness(rpm);

		CheckSlipping(LBWheel, LeftRearDirt, "R");
		CheckSlipping(RBWheel, RightRearDirt, "R");
		CheckSlipping(LFWheel, LeftFrontDirt, "F");
		CheckSlipping(RFWheel, RightFrontDirt, "F");

		Vector3 leftEuler = LFWheelModel.localEulerAngles;
		Vector3 rightEuler = RFWheelModel.localEulerAngles;
		SteerMax = SteeringCurve.Evaluate(rpmCatch);
		
		// The left and right meshes keep fixed offsets of -90 and +90 degrees around y on top of
		// the steering angle.
		leftEuler.y = SteerMax * CurrentSteer - 90;
		rightEuler.y = SteerMax * CurrentSteer + 90;
		
		LFWheelModel.localEulerAngles = leftEuler;
		RFWheelModel.localEulerAngles = rightEuler;
		
		
	}

	private void SetStiffness(float rpm)
	{
		int rpmCatch = (int)Mathf.Ceil(rpm / 10);
		float stiffness = StiffnessCurve.Evaluate(rpmCatch);

		SetWheelSidewaysStiffness(RBWheel, stiffness * _bwSideFrictionMulti);
		SetWheelSidewaysStiffness(LBWheel, stiffness * _bwSideFrictionMulti);
		SetWheelSidewaysStiffness(RFWheel, stiffness * _fwSideFrictionMulti);
		SetWheelSidewaysStiffness(LFWheel, stiffness * _fwSideFrictionMulti);

		SetWheelFrontwayStiffness(RBWheel, stiffness * _bwFrontFrictionMulti);
		SetWheelFrontwayStiffness(LBWheel, stiffness * _bwFrontFrictionMulti);
		SetWheelFrontwayStiffness(RFWheel, stiffness * _fwFrontFrictionMulti);
		SetWheelFrontwayStiffness(LFWheel, stiffness * _fwFrontFrictionMulti);
		
		// Example: at 10 m/s, 10^1.05 ≈ 11.22 × 3.3 ≈ 37 km/h, which sets the engine pitch to 0.4
		// + 0.37 = 0.77.
		double kmh = Math.Round(Math.Pow(rigidbody.velocity.magnitude, 1.05) * 3.3, 0);
		GUISpeed.text = kmh + " km/h";

		_engineSound.pitch = 0.4f + ((float)kmh / 100);
	}

	/// <summary>
	/// WheelFrictionCurve is a struct, so it has to be assigned back to the wheel for the change to
	/// take effect.
	/// </summary>
	private static void SetWheelFrontwayStiffness(WheelCollider wheel, float val)
	{
		WheelFrictionCurve fwFric = wheel.forwardFriction;
		fwFric.stiffness = val;
		wheel.forwardFriction = fwFric;
	}

	private static void SetWheelSidewaysStiffness(WheelCollider wheel, float val)
	{
		WheelFrictionCurve swFric = wheel.sidewaysFriction;
		swFric.stiffness = val;
		wheel.sidewaysFriction = swFric;
	}
	
	//http://answers.unity3d.com/questions/172093/get-surface-textureproperties-if-raycasthitcollide.html
	private Color TryGetTextureColor(Vector3 pos)
	{
		if (_trackTex == null) {
			return new Color(0.4f, 0.4f, 0.4f);
		}

		RaycastHit hit;
		if (Physics.Raycast(pos, transform.up * -1, out hit))
		{
			Vector2 pixelUV = hit.textureCoord;
			return _trackTex.GetPixelBilinear(pixelUV.x, pixelUV.y);
		}
		return new Color(0.3f, 0.3f, 0.3f);
	}

	/// <summary>
	/// Checks if any of the wheels are slipping and plays particle effects
	/// </summary>
	/// <param name="wheel">One of four wheels</param>
	/// <param name="dirt">Wheel dirt particle system</param>
	/// <param name="fr">"F" for a front wheel, "R" for a rear wheel</param>
	void CheckSlipping (WheelCollider wheel, ParticleSystem dirt, string fr)
	{
		WheelHit hit;
		if(wheel.GetGroundHit (out hit)){
			bool spinning = false;
			// A spinning wheel is grounded, has forward slip over the threshold and is moving
			// below 12 m/s; side slip alone only emits dirt.
			if (wheel.isGrounded &&  Mathf.Abs(hit.forwardSlip) > FrontFrictionSlip && rigidbody.velocity.magnitude < 12)
			{
				spinning = true;
				dirt.enableEmission = true;

				// The dirt colour is sampled from the track only at graphics quality 2.
				if (PlayerDataManager.PData.GraphicsQuality == 2)
				{
					dirt.startColor = TryGetTextureColor(wheel.transform.position); //wheel skid color based on track underneith
				}
			}				
			else if ( Mathf.Abs (hit.sidewaysSlip) > SideFrictionSlip)
			{
				dirt.enableEmission = true;

				if (PlayerDataManager.PData.GraphicsQuality == 2)
				{
					dirt.startColor = TryGetTextureColor(wheel.transform.position); //wheel skid color based on track underneith
				}
			}
			else
			{
				dirt.enableEmission = false;
			}

			if (spinning)
			{
				if (fr == "F")
				{
					// A spinning wheel cuts that axle's side grip by 0.15; a wheel that is not
					// spinning restores its own axle.
					_fwSideFrictionMulti = FWSideFrictionMulti - 0.15f;
				}
				else if (fr == "R")
				{
					_bwSideFrictionMulti = BWSideFrictionMulti - 0.15f;
				}
			}
			else if (fr == "F")
			{
				_fwSideFrictionMulti = FWSideFrictionMulti;
			}
			else if (fr == "R")
			{
				_bwSideFrictionMulti = BWSideFrictionMulti;
			}
		}
		else
		{
			dirt.enableEmission = false;
		}
	}

	

	
	/// <summary>
	/// Calculates wheel action depending on road structure
	/// </summary>
	/// <param name="wheel"></param>
	/// <param name="wheelMesh"></param>
	static void CalculateWheelPosition (WheelCollider wheel, Transform wheelMesh){
		RaycastHit hit;
		// The ray reaches suspension plus radius. On a hit, the mesh sits one radius above the
		// contact point; on a miss, it hangs at full suspension travel.
		if(Physics.Raycast(wheel.transform.position, -wheel.transform.up, out hit, wheel.suspensionDistance + wheel.radius)){
			wheelMesh.position = hit.point + wheel.transform.up*wheel.radius;
		}
		else {
			wheelMesh.position = wheel.transform.position - wheel.transform.up*wheel.suspensionDistance;
		}
	}



	private static void SetText(Text text, String msg)
	{
		text.text = msg;
	}
	#endregion
}
