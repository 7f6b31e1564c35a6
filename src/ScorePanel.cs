/*
 * Spawns short-lived text popups under Content and keeps the score labels in step with
 * ScoreManager. Each popup comes from the prefab for the requested type. The world-position
 * variants place it at the point's screen position from the main camera before ShowPopup animates
 * it. Wrapper methods fix the type, and the parameterless ones also fix the text. Labels update
 * through ScoreManager events, subscribed only while the panel is enabled.
 */
using TMPro;
using Belnolio.Panels;
using UnityEngine;
using UnityEngine.Events;

public class ScorePanel : WooPanel
{
    public enum TextPopUpType
    {
        Score,
        Perfect
    }

    public RectTransform Content;
    public TextMeshProUGUI ScoreText;
    public TextMeshProUGUI BestScoreText;

    public TextPopUp ScorePopupTextPrefab;
    public TextPopUp PerfectPopupTextPrefab;

    /// <summary>
    /// Creates the popup as a child of Content and moves its RectTransform to the screen point of
    /// worldPosition as seen by Camera.main.
    /// </summary>
    private TextPopUp InstantiatePopUp(Vector3 worldPosition, TextPopUpType textPopUpType)
    {
        TextPopUp textPopUp = null;

        switch (textPopUpType)
        {
            case TextPopUpType.Score:
                textPopUp = Instantiate(ScorePopupTextPrefab, Content);
                break;
            case TextPopUpType.Perfect:
                textPopUp = Instantiate(PerfectPopupTextPrefab, Content);
                break;
        }

        textPopUp.GetComponent<RectTransform>().position = Camera.main.WorldToScreenPoint(worldPosition);
        return textPopUp;
    }

    /// <summary>
    /// Returns the popup so callers can reach it while it animates; it destroys itself when its
    /// fade ends.
    /// </summary>
    public TextPopUp ShowTextPopUpAtWorldPosition(Vector3 worldPosition, TextPopUpType textPopUpType, string text, Color color)
    {
        TextPopUp textPopUp = InstantiatePopUp(worldPosition, textPopUpType);
        textPopUp.ShowPopup(text, color);
        return textPopUp;
    }

    /// <summary>
    /// Same as above but keeps the prefab's text color.
    /// </summary>
    public TextPopUp ShowTextPopUpAtWorldPosition(Vector3 worldPosition, TextPopUpType textPopUpType, string text)
    {
        TextPopUp textPopUp = InstantiatePopUp(worldPosition, textPopUpType);
        textPopUp.ShowPopup(text);
        return textPopUp;
    }

    /// <summary>
    /// Unlike the world-position variants, the popup keeps the position it gets from its prefab
    /// inside Content.
    /// </summary>
    public TextPopUp ShowTextPopUp(TextPopUpType textPopUpType, string text)
    {
        TextPopUp textPopUp = null;

        switch (textPopUpType)
        {
            case TextPopUpType.Score:
                textPopUp = Instantiate(ScorePopupTextPrefab, Content);
                break;
            case TextPopUpType.Perfect:
                textPopUp = Instantiate(PerfectPopupTextPrefab, Content);
                break;
        }

        textPopUp.ShowPopup(text);
        return textPopUp;
    }

    public TextPopUp ShowTextPopUpPerfectAtWorldPosition(Vector3 worldPosition, string text)
    {
        return ShowTextPopUpAtWorldPosition(worldPosition, TextPopUpType.Perfect, text);
    }

    public TextPopUp ShowTextPopUpScoreAtWorldPosition(Vector3 worldPosition, string text)
    {
        return ShowTextPopUpAtWorldPosition(worldPosition, TextPopUpType.Score, text);
    }

    public TextPopUp ShowTextPopUpPerfect(string text)
    {
        return ShowTextPopUp(TextPopUpType.Perfect, text);
    }

    public TextPopUp ShowTextPopUpScore(string text)
    {
        return ShowTextPopUp(TextPopUpType.Score, text);
    }

    public void ShowTextPopUpPerfect()
    {
        ShowTextPopUp(TextPopUpType.Perfect, "PERFECT!");
    }

    public void ShowTextPopUpScore()
    {
        ShowTextPopUp(TextPopUpType.Score, "+1");
    }

    private void OnScoreChange(int score)
    {
        ScoreText.text = score.ToString();
    }

    private void OnBestScoreChange(int bestScore)
    {
        // Uses the same Best: prefix that LevelPassedPanel writes.
        BestScoreText.text = "Best: " + bestScore.ToString();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        Singleton<ScoreManager>.Instance.OnScoreChange.AddListener(OnScoreChange);
        Singleton<ScoreManager>.Instance.OnBestScoreChange.AddListener(OnBestScoreChange);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Skips unsubscribing when no ScoreManager instance is available.
        if (Singleton<ScoreManager>.Instance != null)
        {
            Singleton<ScoreManager>.Instance.OnScoreChange.RemoveListener(OnScoreChange);
            Singleton<ScoreManager>.Instance.OnBestScoreChange.RemoveListener(OnBestScoreChange);
        }
    }
}
