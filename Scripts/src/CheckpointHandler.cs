/*
 * Runs one race: an optional two-step tutorial, a ready/set/go countdown, timed driving, and a
 * finish on the last lap. The _phase field is the shared state. FixedUpdate moves it into an Anim
 * phase and starts a coroutine, and that coroutine sets the next phase once its frames run out.
 * CheckpointHit and FinishHit count checkpoints and laps, and the static RaceTime holds the
 * elapsed time for display and saving.
 */
using Assets.Scripts;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class CheckpointHandler : MonoBehaviour {

	/// <summary>
	/// While a phase named with Anim is current, a countdown coroutine is running, and FixedUpdate
	/// matches none of its branches.
	/// </summary>
	public enum PhaseEnum {
		Tutorial1,
		Tutorial2,
		NotStarted,
		Ready,
		ReadyAnim,
		Set,
		SetAnim,
		Go,
		GoAnim,
		Driving,
		Finished
	}
	
	/// <summary>
	/// Set when the Go step ends, so the race clock uses wall-clock time and not game time.
	/// </summary>
	private DateTime _startTime;

	public List<GameObject> Checkpoints;
	
	public int CurrentLap;
	
	public int FinalLap;
	
	public int CurrentCheckpoint;

	private Engine _engine;
	
	//UI
	private Text _guiFinished;
	private Text _guiLap;
	private Text _guiTime;

	private PhaseEnum _phase;
	
	private GameObject _readysetPanel;
	private GameObject _finishPanel;
	private Animator _finishPanelAnimator;

	public static TimeSpan RaceTime;

	private Animator _tutorialAnim;

	// Use this for initialization
	void Start () {
		_tutorialAnim =  GameObject.Find("TutorialPanel").GetComponent<Animator>();
		RaceTime = TimeSpan.Zero;

		Debug.Log("Tutorial shown: " + PlayerDataManager.PData.TutorialShown);
		// Once the tutorial has been seen, the phase starts at NotStarted and the countdown begins
		// on the first FixedUpdate.
		if (PlayerDataManager.PData.TutorialShown)
		{
			GameObject.Find("TutorialPanel").SetActive(false);
			_phase = PhaseEnum.NotStarted;
		}
		else
		{
			_phase = PhaseEnum.Tutorial1;
		}

		_readysetPanel = GameObject.Find("ReadySetGoPanel");
		_finishPanel = GameObject.Find("FinishPanel");
		_finishPanelAnimator = _finishPanel.GetComponent<Animator>();

		// Zero means no checkpoint has been passed yet; laps count from 1.
		CurrentCheckpoint = 0;
		CurrentLap = 1;

		_guiTime = GameObject.Find("TimeTxt").GetComponent<Text>();
		_guiFinished = GameObject.Find("FinishedTxt").GetComponent<Text>();
		_guiLap = GameObject.Find("LapTxt").GetComponent<Text>();

		_guiLap.text = "Lap: 1 / " + FinalLap;
		
		_engine = GameObject.FindGameObjectWithTag("Player").GetComponent<Engine> ();

		// The panel is found first and hidden afterwards, because GameObject.Find does not return
		// inactive objects.
		_finishPanel.SetActive(false);

	}

	/// <summary>
	/// Run as a coroutine, this yields 60 times, once per frame, then sets Ready for the next
	/// FixedUpdate to pick up.
	/// </summary>
	IEnumerator<bool> Wait()
	{
		int count = 0;
		while (count < 60)
		{
			count++;
			yield return false;
		}
		this._phase = PhaseEnum.Ready;
		yield return true;
	}


	IEnumerator<bool> FlyReady()
	{
		int count = 0;
		while (count < 60)
		{
			count++;
			yield return false;
		}
		this._phase = PhaseEnum.Set;
		yield return true;
	}

	IEnumerator<bool> FlySet()
	{
		_readysetPanel.transform.FindChild("Ready").gameObject.SetActive(false); //hide ready
		int count = 0;
		while (count < 60)
		{
			count++;
			yield return false;
		}
		this._phase = PhaseEnum.Go;
		yield return true;
	}

	/// <summary>
	/// After its 60 frames this starts the clock, enables the engine and hides the Go text, which
	/// puts the race into Driving.
	/// </summary>
	IEnumerator<bool> FlyGo()
	{
		_readysetPanel.transform.FindChild("Set").gameObject.SetActive(false);//hide set
		int count = 0;
		while (count < 60)
		{
			count++;
			yield return true;
		}

		this._phase = PhaseEnum.Driving;
		_startTime = DateTime.Now;
		_engine.IsEnabled = true;
		_readysetPanel.transform.FindChild("Go").gameObject.SetActive(false);//hide go
		yield return true;
	}
	

	
	/// <summary>
	/// Check pahses for ready, set, go animations
	/// </summary>
	void FixedUpdate()
	{
		// Each branch first moves to an Anim phase, so it does not fire again on later steps while
		// its coroutine is still running.
		if (_phase == PhaseEnum.NotStarted)
		{
			_phase = PhaseEnum.ReadyAnim;
			StartCoroutine(Wait());
		}
		else if (_phase == PhaseEnum.Ready)
		{
			_phase = PhaseEnum.ReadyAnim;
			//anim ready
			Animator animReady = _readysetPanel.transform.FindChild("Ready").GetComponent<Animator>();
			animReady.Play("FlyToCamera");
			StartCoroutine(FlyReady());
		}
		else if (_phase == PhaseEnum.Set)
		{
			_phase = PhaseEnum.SetAnim;
			_readysetPanel.transform.FindChild("Set").GetComponent<Text>().enabled = true;
			//anim set
			Animator animSet = _readysetPanel.transform.FindChild("Set").GetComponent<Animator>();
			animSet.Play("FlyToCamera");
			StartCoroutine(FlySet());
		}
		else if (_phase == PhaseEnum.Go)
		{
			_phase = PhaseEnum.GoAnim;
			_readysetPanel.transform.FindChild("Go").GetComponent<Text>().enabled = true;
			//anim go
			Animator animGo = _readysetPanel.transform.FindChild("Go").GetComponent<Animator>();
			animGo.Play("FlyToCamera");
			StartCoroutine(FlyGo());
		}
	}

	/// <summary>
	/// After 3 seconds this switches to Tutorial2, so a later press moves past the tutorial.
	/// </summary>
	IEnumerator SetTutorial2Phase()
	{
		yield return new WaitForSeconds(3);
		_phase = PhaseEnum.Tutorial2;
	    _tutorialAnim.StopPlayback();
	}

	void Update()
	{
		if (_phase == PhaseEnum.Tutorial1)
		{
			if (Input.GetButtonDown("Fire1") || Input.GetMouseButtonDown(0))
			{
				// On the first press the tutorial is marked as shown and saved, so the next load
				// of the scene skips it.
				_tutorialAnim.Play("Tutorial_Switch2");
				StartCoroutine(SetTutorial2Phase());
			    PlayerDataManager.PData.TutorialShown = true;
                Assets.Scripts.PlayerData.SavePlayerData(PlayerDataManager.PData);
			}
		} 
		else if (_phase == PhaseEnum.Tutorial2)
		{
			if (Input.GetButton("Fire1") || Input.GetMouseButton(0))
			{
				// Reloading the current scene runs Start again; TutorialShown is now true, so the
				// race goes straight to the countdown.
				GameObject.Find("TutorialPanel").SetActive(false);
				Application.LoadLevel(Application.loadedLevelName);
			}
		}
		else if (_phase == PhaseEnum.Driving)
		{
			RaceTime = (DateTime.Now - _startTime);
		}
		if(_phase == PhaseEnum.Driving || _phase == PhaseEnum.Finished)
		{
			// Example: 83.456 s gives Minutes 1, Seconds 23 and 456/10 = 45, shown as "01:23:45";
			// hours are not shown.
			_guiTime.text = String.Format("{0:00}:{1:00}:{2:00}", RaceTime.Minutes, RaceTime.Seconds, RaceTime.Milliseconds/10);
		}
	}

	/// <summary>
	/// Triggered when finish trigger hit
	/// </summary>
	public void FinishHit ()
	{
		// A finish counts only when every checkpoint has been passed in order; with 3 checkpoints,
		// CurrentCheckpoint must be 3. Otherwise only the lap text is refreshed.
		if(CurrentCheckpoint == Checkpoints.Count){
			if(CurrentLap == FinalLap){
			    WinStatic.ShowWinAd();
				Debug.Log("FINISHED");
				// The final time is taken here; after this, Update keeps showing it without
				// changing it.
				RaceTime = (DateTime.Now - _startTime);
				_phase = PhaseEnum.Finished;
				_guiFinished.enabled = true;
				
				_finishPanel.SetActive(true);
				_finishPanel.GetComponent<Image>().enabled = true;

				_engine.IsEnabled = false;

                GA.API.Design.NewEvent("LevelFinish", (float)RaceTime.TotalSeconds);

				_finishPanelAnimator.Play("ShowFinishPanel");
				PlayerDataManager.SaveAndShowHiscoresInUI(RaceTime.TotalMilliseconds);

				StartCoroutine(PlayerDataManager.ShowNetHiscores());
			}
			else
			{
				CurrentLap++;
			}
			// The count is reset for the next lap, and also after the final lap.
			CurrentCheckpoint = 0;
		}
		_guiLap.text = "Lap: " + CurrentLap + " / " + FinalLap;
	}
	
	public void CheckpointHit (int checkpoint)
	{
		// Only the next checkpoint in sequence counts, so orders are expected to run from 1.
		// Example: at 2, hitting 3 moves the count to 3, while hitting 1 or 4 does nothing.
		if(checkpoint == this.CurrentCheckpoint+1){
			CurrentCheckpoint++;
		}
	}
}
