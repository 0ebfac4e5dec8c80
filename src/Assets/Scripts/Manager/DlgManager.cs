/*
 * Drives a set of scene-assigned UI panels: a message box, a toast, an exit prompt and a
 * two-button confirm dialog, each shown or hidden by toggling its GameObject, mostly together with
 * a full-screen interaction blocker. ShowMessage and ShowConfirmDialog both store the caller's
 * delegate in the one shared m_Callback field. MsgOkTapped or the confirm dialog's positive tap
 * hides the panel and then runs that delegate; the negative tap only hides. Start hides the
 * panels, wires the confirm buttons and shows a welcome toast that is hidden again later.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A singleton manager used for showing dialogs such as Toast, custom alert dialog
/// </summary>
public class DlgManager : Singleton<DlgManager>
{
    [SerializeField]
    protected GameObject m_MsgDlg;
    [SerializeField]
    protected Text m_MsgDlgTitle, m_MsgDlgCaption;
    [SerializeField]
    protected GameObject m_ToastMsgDlg;
    [SerializeField]
    protected Text m_ToastMsgDlgCaption;
    [SerializeField]
    protected GameObject m_ExitDlg;
    [SerializeField]
    protected GameObject m_CnfDialog;
    [SerializeField]
    protected Text m_CnfDlgTitle;
    [SerializeField]
    protected Text m_CnfDlgmessage, m_CnfDlgPosBtnLabel, m_CnfDlgNegBtnLabel;
    [SerializeField]
    protected Button m_CnfDlgPosBtn, m_CnfDlgNegBtn;
    [SerializeField]
    protected GameObject m_InteractionBlocker;

    /// <summary>
    /// Holds the delegate of whichever dialog was opened last, so opening a second dialog replaces
    /// the first one's pending callback.
    /// </summary>
    protected VoidDelegate m_Callback;

    void Start()
    {
        // Besides hiding the exit panel, this turns the blocker off, so the scene starts
        // interactive.
        ShowExitDialog(false);
        m_MsgDlg.SetActive(false);
        m_CnfDialog.SetActive(false);

        m_CnfDlgPosBtn.onClick.AddListener(() => {OnConfirmDlgPosBtnTapped();});
        m_CnfDlgNegBtn.onClick.AddListener(() => {OnConfirmDlgNegBtnTapped();});

        ShowToastMessage("Welcome to Cedarline Interiors");
        // The toast is hidden by this delayed call, which is independent of the toast animation.
        Singleton<NorvanorUtil>.Instance.WaitAndExecute(1, () =>{
                m_ToastMsgDlg.SetActive(false);
        });
    }

    public void ShowMessage(string title, string message, VoidDelegate del=null)
    {
        BlockInteraction(true);

        m_MsgDlgTitle.text = title;
        m_MsgDlgCaption.text = message;

        m_MsgDlg.SetActive(true);

        // A null delegate is allowed, in which case MsgOkTapped just closes the box.
        m_Callback = del;
    }

    public void MsgOkTapped()
    {
        // Unblocking before the callback runs lets a callback that opens another dialog turn the
        // blocker back on.
        BlockInteraction(false);
        m_MsgDlg.SetActive(false);

        //Perform callback action
        if (m_Callback != null) 
            m_Callback();

        Debug.Log("Message dialog closed");
    }

    public void BlockInteraction(bool block)
    {
        m_InteractionBlocker.SetActive(block);
    }

    public void ShowToastMessage(string msg)
    {
        m_ToastMsgDlgCaption.text = msg;

        // Switching the panel off and on re-enables it even when a toast is already showing, so
        // the trigger below fires on a freshly enabled Animator.
        m_ToastMsgDlg.SetActive(false);
        m_ToastMsgDlg.SetActive(true);

        //Play toast animation
        m_ToastMsgDlg.GetComponent<Animator>().SetTrigger("trigger");
    }

    public void ShowExitDialog(bool show)
    {
        BlockInteraction(show);
        m_ExitDlg.SetActive(show);
    }

    public void OnExitYesTapped()
    {
        Debug.Log("Exiting application");
        // Application.Quit has no effect when running inside the Unity Editor.
        Application.Quit();
    }

    public void OnExitNoTapped()
    {
        Debug.Log("Closing exit panel");
        ShowExitDialog(false);
    }

    public void ShowConfirmDialog(string title, string message, string posBtnTxt, string negBtnTxt, VoidDelegate del=null)
    {
        m_CnfDlgTitle.text = title;
        m_CnfDlgmessage.text = message;
        m_CnfDlgPosBtnLabel.text = posBtnTxt;
        m_CnfDlgNegBtnLabel.text = negBtnTxt;
        // Only the positive button runs this delegate.
        m_Callback = del;

        BlockInteraction(true);
        m_CnfDialog.SetActive(true);
    }

    public void OnConfirmDlgPosBtnTapped()
    {
        BlockInteraction(false);
        m_CnfDialog.SetActive(false);

        //Perform callback action
        if (m_Callback != null) 
            m_Callback();

        Debug.Log("Confirmation dialog closed");
    }


    /// <summary>
    /// Leaves m_Callback set but unused; the next Show call overwrites it.
    /// </summary>
    public void OnConfirmDlgNegBtnTapped()
    {
        BlockInteraction(false);

        m_CnfDialog.SetActive(false);

        Debug.Log("Confirmation dialog closed");
    }
}
