/*
 * Loads a JSON text table from Resources named after the device's system language, falling back to
 * English. It then raises OnLoadLanguage once the table is parsed, so listeners can pull strings
 * through GetText.
 */
using SimpleJSON;
using UnityEngine;

public class LocalizationManager : Singleton<LocalizationManager>
{
    public UnityEngine.Events.UnityAction OnLoadLanguage;
    private JSONNode Localization;

    private void Start()
    {
        CheckLanguage();
    }

    private void CheckLanguage()
    {
        var textAsset = Resources.Load<TextAsset>(Application.systemLanguage.ToString());
        if (textAsset == null)
        {
            textAsset = Resources.Load<TextAsset>(SystemLanguage.English.ToString());

            if (textAsset == null)
            {
                // With neither file present, Localization stays null and OnLoadLanguage is not
                // raised.
                return;
            }
        }

        Localization = JSON.Parse(textAsset.text);

        OnLoadLanguage?.Invoke();
    }

    public string GetText(string field)
    {
        return Localization[field].Value;
    }
}
