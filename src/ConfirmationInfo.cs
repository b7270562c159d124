/*
 * Holds the texts and target of one confirmation window. Awake resolves the IConfirmation
 * component on confirmationObject, and ModalWindowsManager.ShowConfirmationWindow reads that
 * component and the four texts.
 */
using UnityEngine;

public class ConfirmationInfo : MonoBehaviour
{
    public GameObject confirmationObject;
    public IConfirmation iConfirmationObject;

    public string titleText = string.Empty;
    public string descriptionText = string.Empty;
    public string buttonText = string.Empty;
    public string secondButtonText = string.Empty;

    private void Awake()
    {
        // Throws if confirmationObject is unassigned.
        iConfirmationObject = (IConfirmation)confirmationObject.GetComponent(typeof(IConfirmation));
    }

    /// <summary>
    /// Reports whether Awake found the interface and prints this object's name when it did not.
    /// </summary>
    public bool ConfirmationObjectImplementsInterface()
    {
        if(iConfirmationObject != null)
        {
            return true;
        }
        else
        {
            print("Target confirmation object should implement interface #at: " + name);
            return false;
        }
    }
}
