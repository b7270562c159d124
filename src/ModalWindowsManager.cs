/*
 * Registers modal window views by ModalWindowType in a dictionary and shows, hides or returns them
 * by type. The dictionary is created in Awake, so AddNewModalWindow works only after Awake has
 * run. The Show methods index the dictionary directly and throw KeyNotFoundException for a type
 * that was never registered. HideModalWindow and GetModalWindow check for the key first. Both
 * confirmation overloads cast the Confirmation entry to ConfirmationModalWindowView before passing
 * it the texts.
 */
using System.Collections.Generic;
using UI.ModalWindows;

public class ModalWindowsManager : ExtendedMonoBehaviour
{
    public Dictionary<ModalWindowType, ModalWindowView> ModalWindowsView { get; protected set; }

    protected override void Awake()
    {
        base.Awake();

        ModalWindowsView = new Dictionary<ModalWindowType, ModalWindowView>();
    }

    public void AddNewModalWindow(ModalWindowView modalWindow)
    {
        // Dictionary.Add throws ArgumentException on a second window of the same type, so each
        // type can be registered once.
        ModalWindowsView.Add(modalWindow.WindowType, modalWindow);
    }

    public void ShowModalWindow(ModalWindowType modalWindowType, int value = 0)
    {
        switch (modalWindowType)
        {
            case ModalWindowType.CollectingMinerals:
            {
                var mineralView = ModalWindowsView[modalWindowType] as CollectedMineralsModalWindow;

                break;
            }
            default:
            {
                Tools.GoTrianLog.Log("Showing modal window:" + modalWindowType);
                // Every type except CollectingMinerals reaches this lookup.
                var window = ModalWindowsView[modalWindowType];
                window.Show();
                break;
            }
        }
    }

    public void ShowConfirmationWindow(IConfirmation confirmationObject, string title, string description, string buttonText)
    {
        var confirmWindow = ModalWindowsView[ModalWindowType.Confirmation] as ConfirmationModalWindowView;
        // The second button text is always empty here, while the ConfirmationInfo overload takes
        // it from secondButtonText.
        confirmWindow.Show(confirmationObject, title, description, buttonText, string.Empty);
    }

    public void ShowConfirmationWindow(ConfirmationInfo confirmationInfo)
    {
        var confirmWindow = ModalWindowsView[ModalWindowType.Confirmation] as ConfirmationModalWindowView;

        confirmWindow.Show(
            confirmationInfo.iConfirmationObject,
            confirmationInfo.titleText,
            confirmationInfo.descriptionText,
            confirmationInfo.buttonText,
            confirmationInfo.secondButtonText);
    }

    public void HideModalWindow(ModalWindowType modalWindowType)
    {
        if (ModalWindowsView.ContainsKey(modalWindowType))
        {
            var window = ModalWindowsView[modalWindowType];
            window.Hide();
        }
    }

    public ModalWindowView GetModalWindow(ModalWindowType modalWindowType)
    {
        // An unregistered type gives null instead of an exception.
        if (ModalWindowsView.ContainsKey(modalWindowType))
        {
            return ModalWindowsView[modalWindowType];
        }
        return null;
    }
}
