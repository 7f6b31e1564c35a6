/*
 * Fills the TextMeshProUGUI on this object with the localized string for TextField, but only when
 * LocalizationManager raises OnLoadLanguage while this component is enabled.
 */
using TMPro;
using UnityEngine;

public class LocalizationTextSetterBehaviour : MonoBehaviour
{
    public string TextField;

    private void OnEnable()
    {
        Singleton<LocalizationManager>.Instance.OnLoadLanguage += LoadText;
    }

    private void OnDisable()
    {
        if (Singleton<LocalizationManager>.Instance != null)
            Singleton<LocalizationManager>.Instance.OnLoadLanguage -= LoadText;
    }

    private void LoadText()
    {
        transform.GetComponent<TextMeshProUGUI>().text = Singleton<LocalizationManager>.Instance.GetText(TextField);
    }
}
