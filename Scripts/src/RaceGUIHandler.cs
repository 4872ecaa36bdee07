/*
 * Button handlers: Restart hides the win ad and reloads this level; Menu loads mainMenu.
 */
using Assets.Scripts;
using UnityEngine;

public class RaceGUIHandler : MonoBehaviour
{
    public void Restart()
    {
        WinStatic.HideWinAd();
        Application.LoadLevel(Application.loadedLevelName);
    }

    public void Menu()
    {
        Application.LoadLevel("mainMenu");
    }
}
