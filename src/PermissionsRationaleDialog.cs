using UnityEngine;
using UnityEngine.Android;

/// <summary>
/// IMGUI modal asking for external storage write permission, redrawn every frame until Yes or No
/// is pressed.
/// </summary>
public class PermissionsRationaleDialog : MonoBehaviour
{
    const int kDialogWidth = 300;
    const int kDialogHeight = 100;
    bool windowOpen = true;

    void DoMyWindow(int windowID)
    {
        GUI.Label(new Rect(10, 20, kDialogWidth - 20, kDialogHeight - 50), "Please let me use the ExternalStorageWrite.");

        // No closes the window without asking.
        if (GUI.Button(new Rect(10, kDialogHeight - 30, 100, 20), "No"))
        {
            windowOpen = false;
        }

        if (GUI.Button(new Rect(kDialogWidth - 110, kDialogHeight - 30, 100, 20), "Yes"))
        {
            Permission.RequestUserPermission (Permission.ExternalStorageWrite);
            windowOpen = false;
        }
    }

    void OnGUI()
    {
        if (windowOpen)
        {
            var rect = new Rect(Screen.width / 2 - kDialogWidth / 2, Screen.height / 2 - kDialogHeight / 2, kDialogWidth, kDialogHeight);
            GUI.ModalWindow(0, rect, DoMyWindow, "Permissions Request Dialog");
        }
    }
}
