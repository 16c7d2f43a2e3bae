/*
 * Shows a modal message with one or two buttons through one scene panel, which registers itself in
 * DialogBox.panel on Awake. DialogBox.Show maps a DialogButton preset to labels and forwards them
 * to the panel. When no panel exists, it only logs. Closing hides the panel and reports 1 for the
 * first button and 0 for the second.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DialogBoxPanel : UIMonoBehaviour
{
    public Text message;
    public GameObject buttonOk;
    public GameObject buttonCancel;

    Action<int> _onClose;

    void Awake()
    {
        Initialize();
        DialogBox.panel = this;
        visibility = false;
    }

    public void Show(string msg, string button1, string button2, Action<int> onClose)
    {
        _onClose = onClose;
        message.text = msg;
        buttonOk.transform.Find("text").GetComponent<Text>().text = button1;
        buttonCancel.transform.Find("text").GetComponent<Text>().text = button2;
        // An empty second label hides the cancel button, which makes a single-button dialog.
        buttonCancel.SetActive(!string.IsNullOrEmpty(button2));
        visibility = true;
    }

    public void Click_Ok()
    {
        Close(1);
    }

    public void Click_Cancel()
    {
        Close(0);
    }

    void Close(int button)
    {
        visibility = false;
        // The callback is cleared before it runs. A callback that opens a new dialog keeps that
        // dialog's handler, and an extra click cannot fire the old callback again.
        var onClose = _onClose;
        _onClose = null;
        if (onClose != null)
        {
            onClose(button);
        }
    }
}

public static class DialogBox
{
    public static DialogBoxPanel panel;

    public static void Show(string msg, DialogButton buttons)
    {
        Show(msg, buttons, null);
    }

    public static void Show(string msg, DialogButton buttons, Action<int> onClose)
    {
        switch (buttons)
        {
            case DialogButton.OkCancel:
                Show(msg, "OK", "Cancel", onClose);
                break;
            case DialogButton.YesNo:
                Show(msg, "Yes", "No", onClose);
                break;
            default:
                Show(msg, "OK", string.Empty, onClose);
                break;
        }
    }

    public static void Show(string msg, string button1, string button2, Action<int> onClose)
    {
        Debug.Log("DialogBox: " + msg);
        if (panel != null)
        {
            panel.Show(msg, button1, button2, onClose);
        }
    }
}
