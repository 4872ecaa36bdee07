/*
 * Drives the main menu's four panels (main, settings, car select, track select) by playing named
 * Animator states. Start finds every panel, button and text by GameObject name, loads PlayerData
 * into the static PData, and highlights the buttons matching the stored quality, car and sound
 * settings. Button handlers change PData and the highlight colours together, and some transitions
 * save PData. StartGame stores the typed name, saves, and loads the scene named by _selectedTrack.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts;

public class GUIHandler : MonoBehaviour
{
    /// <summary>
    /// Set to false only by GoToSettings and back to true by Update. Either way, Escape ends up
    /// calling ExitGame.
    /// </summary>
    private bool _isInMainMenu = true;

    private Animator _mainPanelAnim = null;
    private Animator _settingsPanelAnim = null;
    private Animator _carPanelAnim = null;
    private Animator _trackPanelAnim = null;

    private Button _lowBtn = null;
    private Button _hiBtn = null;
    private Button _soundsOnBtn = null;
    private Button _soundsOffBtn = null;
    private Button _sedanBtn;
    private Button _coupeBtn = null;
    private Button _pickupBtn = null;
    private Text _carDescriptionText = null;

    private Button _valleyRingBtn = null;
    private Button _riverCrossingBtn = null;
    private Button _halloweenSpecialBtn = null;
    private Text _trackDescriptionText = null;

    private GameObject _mainPanel;
    private GameObject _settingsPanel;
    private GameObject _carSelectPanel;
    private GameObject _trackSelectPanel;

    private GameObject _nameInput = null;

    /// <summary>
    /// The scene name passed to Application.LoadLevel. The default matches the "Valley Ring" text
    /// that Start shows.
    /// </summary>
    private string _selectedTrack = "TrackValleyRing";

    /// <summary>
    /// Static, so it is shared by every GUIHandler and replaced each time Start runs.
    /// </summary>
    public static PlayerData PData;

    public void Start()
    {
        // GameObject.Find returns only active objects, so each named panel and button must be
        // active and present when this runs, or the next GetComponent call throws.
        _mainPanel = GameObject.Find("MainPanel");
        _mainPanelAnim = _mainPanel.GetComponent<Animator>();
        Debug.Log(_mainPanelAnim);

        _settingsPanel = GameObject.Find("SettingsPanel");
        _settingsPanelAnim = _settingsPanel.GetComponent<Animator>();

        _carSelectPanel = GameObject.Find("CarSelectPanel");
        _carPanelAnim = _carSelectPanel.GetComponent<Animator>();

        _trackSelectPanel = GameObject.Find("TrackSelectPanel");
        _trackPanelAnim = _trackSelectPanel.GetComponent<Animator>();

        _lowBtn = GameObject.Find("LowBtn").GetComponent<Button>();
        _hiBtn = GameObject.Find("HighBtn").GetComponent<Button>();
        _soundsOffBtn = GameObject.Find("SoundsOffBtn").GetComponent<Button>();
        _soundsOnBtn = GameObject.Find("SoundsOnBtn").GetComponent<Button>();

        _sedanBtn = GameObject.Find("SedanBtn").GetComponent<Button>();
        _coupeBtn = GameObject.Find("CoupeBtn").GetComponent<Button>();
        _pickupBtn = GameObject.Find("PickUpBtn").GetComponent<Button>();

        _valleyRingBtn = GameObject.Find("ValleyRingBtn").GetComponent<Button>();
        _riverCrossingBtn = GameObject.Find("RiverCrossingBtn").GetComponent<Button>();
        _halloweenSpecialBtn = GameObject.Find("HalloweenSpecialBtn").GetComponent<Button>();

        _carDescriptionText = GameObject.Find("CarDescriptionText").GetComponent<Text>();
        _trackDescriptionText = GameObject.Find("TrackDescriptionText").GetComponent<Text>();
        _trackDescriptionText.text = "Valley Ring";

        PData = PlayerData.LoadPlayerData();

        _nameInput = GameObject.Find("NameInput");
        // The stored name is written to both the field's text and its text component so it shows
        // straight away.
        _nameInput.GetComponent<InputField>().text = PData.Name;
        _nameInput.GetComponent<InputField>().textComponent.text = PData.Name;

        // A stored quality of 1 is promoted to 2 before highlighting, so the switch below never
        // takes case 1 from here. A player who picked 1 reopens the menu with the high button lit.
        if (PData.GraphicsQuality == 1)
        {
            PData.GraphicsQuality = 2;
        }

        switch (PData.GraphicsQuality)
        {
            case 0:
                SetQualityButtons(_lowBtn);
                break;
            case 1:
                break;
            case 2:
                SetQualityButtons(_hiBtn);
                break;
            default:
                break;
        }

        // Car values are 1 to 3. Any other value leaves every car button at its start colour and
        // keeps the description text as it is.
        switch (PData.Car)
        {
            case 1:
                ActiveSedan();
                break;
            case 2:
                ActiveCoupe();
                break;
            case 3:
                ActivePickup();
                break;
            default:
                break;
        }

        if (PData.SoundsOn)
        {
            ActiveSoundsOn();
        }
        else
        {
            ActiveSoundsOff();
        }

        // Called after all settings are applied. StartGame calls the matching WinStatic.HideWinAd
        // before leaving the scene.
        WinStatic.ShowWinAd();
    }

    /// <summary>
    /// Dims both quality buttons first, then brightens the chosen one. Reversing the order would
    /// leave the chosen button dimmed too.
    /// </summary>
    private void SetQualityButtons(Button activeBtn)
    {
        _lowBtn.GetComponentInChildren<Image>().color = new Color(0.4f, 0.4f, 0.4f, 0.8f);
        _hiBtn.GetComponentInChildren<Image>().color = new Color(0.4f, 0.4f, 0.4f, 0.8f);

        activeBtn.GetComponentInChildren<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    }

    private void SetSoundsButtons(Button activeBtn)
    {
        _soundsOffBtn.GetComponentInChildren<Image>().color = new Color(0.4f, 0.4f, 0.4f, 0.8f);
        _soundsOnBtn.GetComponentInChildren<Image>().color = new Color(0.4f, 0.4f, 0.4f, 0.8f);

        activeBtn.GetComponentInChildren<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    }

    /// <summary>
    /// Unlike the quality and sound helpers, this colours the Image on the button itself, not the
    /// first Image found among it and its children.
    /// </summary>
    private void SetCar(Button activeBtn)
    {
        _sedanBtn.GetComponent<Image>().color = new Color(0.6f, 0.6f, 0.6f, 0.4f);
        _coupeBtn.GetComponent<Image>().color = new Color(0.6f, 0.6f, 0.6f, 0.4f);
        _pickupBtn.GetComponent<Image>().color = new Color(0.6f, 0.6f, 0.6f, 0.4f);

        activeBtn.GetComponent<Image>().color = new Color(0.4f, 0.8f, 0.8f, 0.8f);
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (_isInMainMenu)
            {
                // Both branches save PData and quit, so Escape exits from any panel.
                ExitGame();
            }
            else
            {
                _isInMainMenu = true;
                ExitGame();
            }
        }
    }

    public void ActiveLow()
    {
        SetQualityButtons(_lowBtn);
        PData.GraphicsQuality = 0;
    }

    /// <summary>
    /// Sets quality 1 without changing either button colour. The next Start turns this 1 into 2.
    /// </summary>
    public void ActiveMedium()
    {
        PData.GraphicsQuality = 1;
    }

    public void ActiveHigh()
    {
        SetQualityButtons(_hiBtn);
        PData.GraphicsQuality = 2;
    }

    public void ActiveSoundsOn()
    {
        SetSoundsButtons(_soundsOnBtn);
        PData.SoundsOn = true;
    }

    public void ActiveSoundsOff()
    {
        SetSoundsButtons(_soundsOffBtn);
        PData.SoundsOn = false;
    }

    public void ActiveSedan()
    {
        SetCar(_sedanBtn);
        PData.Car = 1;
        _carDescriptionText.text = "Sedan is your wife's basic shopping cart. Easy to handle, but has tendency to fall over.";
    }

    public void ActiveCoupe()
    {
        SetCar(_coupeBtn);
        PData.Car = 2;
        _carDescriptionText.text = "Coupe is for men who likes fast ladies and beautiful cars.. or was it an other way around?";
    }

    public void ActivePickup()
    {
        SetCar(_pickupBtn);
        PData.Car = 3;
        _carDescriptionText.text = "Pickup has 4 wheel drive and Shania in a radio. A hillbilly's wet dream!";
    }

    /// <summary>
    /// Each track handler sets the scene name and label, dims the other two track buttons, and
    /// fully brightens its own.
    /// </summary>
    public void ActiveValleyRing()
    {
        _selectedTrack = "TrackValleyRing";
        _trackDescriptionText.text = "Valley Ring";
        _riverCrossingBtn.GetComponent<Image>().color = new Color(0.6f, 0.6f, 0.6f, 0.4f);
        _halloweenSpecialBtn.GetComponent<Image>().color = new Color(0.6f, 0.6f, 0.6f, 0.4f);

        _valleyRingBtn.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    }

    public void ActiveRiverCrossing()
    {
        _selectedTrack = "TrackRiverCrossing";
        _trackDescriptionText.text = "River Crossing";
        _valleyRingBtn.GetComponent<Image>().color = new Color(0.6f, 0.6f, 0.6f, 0.4f);
        _halloweenSpecialBtn.GetComponent<Image>().color = new Color(0.6f, 0.6f, 0.6f, 0.4f);

        _riverCrossingBtn.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    }

    public void ActiveHalloweenSpecial()
    {
        _selectedTrack = "TrackHalloweenSpecial";
        _trackDescriptionText.text = "Halloween Special";
        _valleyRingBtn.GetComponent<Image>().color = new Color(0.6f, 0.6f, 0.6f, 0.4f);
        _riverCrossingBtn.GetComponent<Image>().color = new Color(0.6f, 0.6f, 0.6f, 0.4f);

        _halloweenSpecialBtn.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
    }
    //Move to settings panel
    public void GoToSettings ()
    {
        Debug.Log(_mainPanelAnim);

        // The Play calls name Animator states; each name must exist in that panel's controller.
        _mainPanelAnim.Play("HideMainPanel");
        _settingsPanelAnim.Play("ShowSettingsPanel");

        _isInMainMenu = false;
    }

    public void RateBtn()
    {
        Application.OpenURL("market://details?id=com.weldalio.rallyracingarcade");
    }

    public void ExitGame()
    {
        PlayerData.SavePlayerData(PData);
        Application.Quit();
    }

    /// <summary>
    /// The name and settings are saved before the scene switch, since this menu object goes away
    /// with the level load.
    /// </summary>
    public void StartGame()
    {
        PData.Name = _nameInput.GetComponent<InputField>().text;
        PlayerData.SavePlayerData(PData);

        WinStatic.HideWinAd();
        Application.LoadLevel(_selectedTrack);
    }

    public void GoToTrackSelect ()
    {
        _mainPanelAnim.Play("HideMainPanel");
        _trackPanelAnim.Play("ShowTrackPanel");
    }

    /// <summary>
    /// Saves the typed name on the way back, so leaving car select keeps any edit to the name
    /// field.
    /// </summary>
    public void GoBackToTrackSelect()
    {
        PData.Name = _nameInput.GetComponent<InputField>().text;
        PlayerData.SavePlayerData(PData);

        _carPanelAnim.Play("HideCarPanel");
        _trackPanelAnim.Play("ShowTrackPanel");
    }

    public void GoToCarSelect ()
    {
        _trackPanelAnim.Play("HideTrackPanel");
        _carPanelAnim.Play("ShowCarPanel");
    }
    /// <summary>
    /// Saving here persists the quality and sound changes made on the settings panel.
    /// </summary>
    public void GoToMainMenuFromSettings ()
    {
        PlayerData.SavePlayerData(PData);

        _settingsPanelAnim.Play("HideSettingsPanel");
        _mainPanelAnim.Play("ShowMainPanel");
    }

    public void GoToMainMenuFromTrackSelection ()
    {
        _trackPanelAnim.Play("HideTrackPanel");
        _mainPanelAnim.Play("ShowMainPanel");
    }
}
