/*
 * Controls the in-match menu and its exit flow. Awake shows only the start UI. The end-of-match
 * sequence runs once behind a guard flag, and leaving goes through a coroutine that leaves the
 * Photon room and loads scene 1. The exit can be confirmed through a dialog, or called directly
 * with button 1 as the end screen does.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Photon.Pun;

public class MenuGame : UIMonoBehaviour
{
    public static MenuGame active = null;

    public Canvas uiStart;
    public Canvas uiGame;
    public Canvas uiMap;

    bool _showingEndGame;

    #region Events

    void Awake()
    {
        Initialize();
        active = this;

        uiStart.enabled = true;
        uiGame.enabled = false;
        uiMap.enabled = false;
        canvas.enabled = false;
    }
    #endregion


    public void CloseMenu()
    {
        canvas.enabled = false;
    }
    public void ShowMenu()
    {
        canvas.enabled = true;
        // Pops the menu in: it scales from 0.2 up to 1.2, and then the callback settles it back to
        // 1.
        UIManager.Scale(graphic, 6, 0.2f, 1.2f, delegate { UIManager.Scale(graphic, 6, 1, null); });
    }
    public void ShowSettings()
    {
        canvas.enabled = false;
        SettingsPanel.active.Show();
    }
    public void ShowEndGame(float statsShowTime)
    {
        // The flag turns repeated calls into a no-op, so stats are saved once per match. Saving
        // happens immediately, and the stats screen appears statsShowTime seconds later through
        // Invoke by name.
        if (!_showingEndGame)
        {
            _showingEndGame = true;
            Invoke("ShowStats", statsShowTime);
            MenuEndGame.active.SaveStats();
        }
    }
    void ShowStats()
    {
        uiMap.enabled = false;
        uiGame.enabled = false;
        canvas.enabled = false;
        MenuEndGame.active.ShowStats();
    }
    public void ExitGame()
    {
        DialogBox.Show("Do you want to exit the match?", DialogButton.YesNo, ExitGame);
    }
    public void ExitGame(int btn)
    {
        // Only button 1 proceeds. Game.hasExited also blocks a second exit started from any other
        // path.
        if (btn == 1 && !Game.hasExited)
        {
            Game.hasExited = true;
            StartCoroutine(Exiting());
        }
    }
    IEnumerator Exiting()
    {
        CloseMenu();
        LoadingAnim.Show("Loading...");
        // Waits one second with the loading animation showing and leaves the room only if still
        // connected and in one. It then waits two more seconds before loading scene index 1.
        yield return new WaitForSeconds(1);

        if (PhotonNetwork.IsConnected && PhotonNetwork.CurrentRoom != null)
            PhotonNetwork.LeaveRoom(true);

        yield return new WaitForSeconds(2);

        SceneManager.LoadScene(1);
    }
}
