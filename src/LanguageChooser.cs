/*
 * Sets the localization language from the device's system language once, when the component wakes.
 */
using UnityEngine;

internal sealed class LanguageChooser : MonoBehaviour
{
    private void Awake()
    {
        ChooseOSLanguage();
    }

    private void ChooseOSLanguage()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Turkish:
                Localization.language = "Turkish";
                break;
            case SystemLanguage.Russian:
                Localization.language = "Russian";
                break;
            // Every system language other than Turkish and Russian falls back to English.
            default:
                Localization.language = "English";
                break;
        }
    }
}
