/*
 * Publishes the PanelsManager and ModalWindowsManager on its own GameObject through static fields
 * in Awake. UIButtonManager reads these fields in Start. A later holder's Awake overwrites both
 * fields.
 */
using UnityEngine;

public class UIManagersHolder : ExtendedMonoBehaviour 
{
    public static PanelsManager panelsManager;
    public static ModalWindowsManager modalWindowsManager;

    protected override void Awake()
    {
        base.Awake();

        panelsManager = GetComponent<PanelsManager>();
        modalWindowsManager = GetComponent<ModalWindowsManager>();
    }
}
