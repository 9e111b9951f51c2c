using UnityEngine;

/// <summary>
/// Скрипт кнопки вызова окна Апгрейда склада
/// </summary>
public class UpgradeButton : MonoBehaviour {
    void OnPress(bool isPressed) {
        if (isPressed) {
            // Opens the storage upgrade window.
            GUID.instance.ShowStoreInc();    
        }
    }
}
