using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Manages the generic message dialog and the interaction blocker shown while it is open
/// </summary>
public class DialogManager : Singleton<DialogManager>
{
    [SerializeField]
    protected GameObject m_MsgDlg;	        // generic msg dialog reference
    [SerializeField]
    protected UnityEngine.UI.Text m_MsgDlgTitle;	        // generic msg dialog title text
    [SerializeField]
    protected Text m_MsgDlgCaption;	    // generic msg dialog caption text
    [SerializeField]
    protected GameObject m_InteractionBlocker; // interactiom blocker while dialog is open

    // Callback delegate to trigger after dialog is closed
    protected VoidDelegate m_Callback;

    /// <summary>
    /// Show a generic message with title and caption
    /// </summary>
    /// <param name="title"></param>
    /// <param name="message"></param>
    /// <param name="del">function to call after closing the message dialog</param>
    public void ShowMessage(string title, string message, VoidDelegate del = null)
    {
        // The blocker is raised before the dialog appears, so taps cannot reach the scene behind
        // it while the message is shown.
        BlockInteraction(true);
        m_MsgDlgTitle.text = title;
        m_MsgDlgCaption.text = message;
        m_MsgDlg.SetActive(true);
        // Only one callback is held, so opening a second message before the first is closed
        // replaces the first callback.
        m_Callback = del;
    }

    /// <summary>
    /// React to tapping the OK button on the generic message dialog
    /// </summary>
    public void MsgOkTapped()
    {
        BlockInteraction(false);
        m_MsgDlg.SetActive(false);
        // The dialog and blocker are hidden before the callback runs, so a callback that calls
        // ShowMessage again leaves the new dialog visible.
        if (m_Callback != null) {
            m_Callback();
        }
        Debug.Log("Message dialog closed");
    }

    /// <summary>
    /// Blocks/restores interaction by activating and deactivating the interaction
    /// blocker touch area
    /// </summary>
    /// <param name="show"></param>
    public void BlockInteraction(bool show)
    {
        m_InteractionBlocker.SetActive(show);
    }
}
