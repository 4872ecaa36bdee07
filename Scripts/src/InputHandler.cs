/*
 * Turns keyboard and touch input into steer and motor values on the Engine each frame. Keyboard
 * axes are applied first. Active touches then override them: the right half of the screen controls
 * throttle and a quick upward swipe triggers TrackHandler.Recover, while the left half steers
 * relative to where the touch began. Without any throttle input, the throttle decays toward zero.
 */
using UnityEngine;

public class InputHandler : MonoBehaviour {

    public Engine Engine;
    public TrackHandler Track;

	// Use this for initialization
	void Start () {
        this.Engine = GetComponent<Engine>();
        // Needs an object tagged "Track" that carries a TrackHandler; otherwise the lookup throws.
        Track = GameObject.FindWithTag("Track").GetComponent<TrackHandler>();
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.LoadLevel("mainMenu");
        }

		bool throttleSet = false;
		this.Engine.CurrentSteer = Mathf.Clamp(Input.GetAxis("Horizontal"), -1f, 1f);

        this.Engine.CurrentMotor = Mathf.Clamp(Input.GetAxis("Vertical"), 0, 1);

        if (Input.GetAxis("Vertical") > 0F)
        {
            _throttle = Mathf.Clamp(Input.GetAxis("Vertical"), 0F, 1F);
			throttleSet = true;
		}

        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch t = Input.GetTouch(i);
        
            TouchPhase phase = t.phase;

			if(phase == TouchPhase.Began || phase == TouchPhase.Moved || phase == TouchPhase.Stationary)
            {
                throttleSet = true;


				if(t.position.x > Screen.width / 2F)
				{
                    // A new right-half touch restarts the throttle at 0.5. Each later frame adds
                    // 0.01, so full throttle takes 50 frames.
                    if (phase == TouchPhase.Began)
					{
						_throttle = 0.5F;
						_swipeUpStartY = t.position.y;
						_swipeUpStartTime = Time.timeSinceLevelLoad;
					}
					else if (phase == TouchPhase.Moved || phase == TouchPhase.Stationary)
					{
						_throttle += 0.01F;
						_throttle = Mathf.Clamp(_throttle, 0F, 1F);

						float swipeUpEndY = t.position.y;

						float deltaSwipeY = swipeUpEndY - _swipeUpStartY;

						float swipeUpEndTime = Time.timeSinceLevelLoad;

						float deltaSwipeTime = swipeUpEndTime - _swipeUpStartTime;

						// For example, a swipe rising more than 70% of the screen height within
						// 0.6 s of the touch beginning calls Recover.
						if (deltaSwipeY / Screen.height > 0.7f && deltaSwipeTime < 0.6f)
						{
							Track.Recover();
							// After zeroing, the elapsed time equals the time since level load, so
							// the same held touch cannot trigger Recover again once that exceeds
							// 0.6 s.
							_swipeUpStartTime = 0F;
							_swipeUpStartY = 0F;

						}
					}

					this.Engine.CurrentMotor = _throttle;
				}
				else
				{
					if(phase == TouchPhase.Began)
					{
						_steerX = t.position.x;
					}
					else if (phase == TouchPhase.Moved || phase == TouchPhase.Stationary)
					{
						if(_steerX != 0)
						{
							float steerOffset = _steerX - t.position.x;

							// For example, with width 1300 the divisor is 200. A start x of 300
							// and a current x of 400 give an offset of -0.5 and a steer of 0.5.
							steerOffset = steerOffset / (Screen.width / 6.5F);

							this.Engine.CurrentSteer = Mathf.Clamp(-1F * steerOffset, -1F, 1F);
						}

					}
				}
			}
        }


        if(!throttleSet) 
        {
            // The throttle drops by 0.05 a frame, so it falls from 1 to 0 in 20 frames.
            _throttle -= 0.05F;
            if (_throttle < 0)
            {
                _throttle = 0F;
            }
            this.Engine.CurrentMotor = _throttle;
        }

	}

    /// <summary>
    /// Held across frames, so touch start points and the throttle ramp carry over between Updates.
    /// </summary>
    private float _steerX = 0F;
    private float _throttle = 0F;
    private float _swipeUpStartY = 0F;
    private float _swipeUpStartTime = 0F;
}
