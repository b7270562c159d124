/*
 * Forwards UI calls to PanelsManager and ModalWindowsManager, passing on the PanelType or
 * WindowType of the given view. It also plays sounds and opens confirmation windows through
 * components on the same GameObject. The managers come from UIManagersHolder's static fields in
 * Start, so the holder's Awake must already have run. Sound and confirmation calls first check
 * that their component exists and otherwise print this object's name.
 */
using UnityEngine;
using UI.ModalWindows;

public class UIButtonManager : ExtendedMonoBehaviour
{
    private PanelsManager panelsManager;
    private ModalWindowsManager modalWindowsManager;
    private PlaySound playSound;

    private ConfirmationInfo confirmationInfo;

    protected override void Start()
    {
        base.Start();

        // These static fields are filled by UIManagersHolder.Awake, which Unity runs before Start
        // for objects active in the loaded scene.
        panelsManager = UIManagersHolder.panelsManager;
        modalWindowsManager = UIManagersHolder.modalWindowsManager;
        playSound = GetComponent<PlaySound>();
        confirmationInfo = GetComponent<ConfirmationInfo>();
    }

    public void _ShowPanel(PanelView panelView)
    {
        // This pushes history and shows the panel with no delay, but it does not hide the current
        // panel, which stays beneath the new one.
        panelsManager.ShowPanel(panelView.PanelType, 0f);
    }
    public void _SwitchPanelTo(PanelView panelView)
    {
        // This fades the current panel out before the new one fades in, and a switch to the
        // current panel does nothing.
        panelsManager.SwitchPanelTo(panelView.PanelType);
    }
    public void _HidePanel(PanelView panelView)
    {
        panelsManager.HidePanel(panelView.PanelType);
    }

    public void _ShowModalWindow(ModalWindowView modalWindowView)
    {
        modalWindowsManager.ShowModalWindow(modalWindowView.WindowType);
    }
    public void _HideModalWindow(ModalWindowView modalWindowView)
    {
        modalWindowsManager.HideModalWindow(modalWindowView.WindowType);
    }

    public void _ShowConfirmationWindow()
    {
        if (ConfirmationInfoAvailable())
        {
            modalWindowsManager.ShowConfirmationWindow(confirmationInfo);
        }
    }

    public void _HideConfirmationWindow()
    {
        // This hides the Confirmation window whether or not this object has a ConfirmationInfo.
        modalWindowsManager.HideModalWindow(ModalWindowType.Confirmation);
    }

    public void _GSNetworkChallengeForceStartChallenge()
    {
        
    }

    public void _GSNetworkChallengeCancelChallenge()
    {
      
    }

    public void _PlaySound()
    {
        if (SoundAvailable())
        {
            playSound.Play();
        }
    }

    private bool ConfirmationInfoAvailable()
    {
        // Unity's bool conversion for Object is false for both null and destroyed components.
        if (confirmationInfo)
        {
            return true;
        }

        print("You probably need ConfirmationInfo Component in " + name);
        return false;
    }

    private bool SoundAvailable()
    {
        if(playSound)
        {
            return true;
        }

        print("You probably need PlaySound Component in " + name);
        return false;
    }
}
