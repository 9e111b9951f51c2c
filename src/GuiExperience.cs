/*
 * Draws an immediate-mode overlay with a background, a fixed caption, the player level and an
 * experience bar whose width follows PlayerExperience progress, updated on each experience change
 * event.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using pumpkin.ui;

public class GuiExperience : MonoBehaviour
{
    public static GuiExperience instance = null;

    public Rect backgroundRect;
    public Texture2D backgroundTexture;

    public Rect playerNameRect;
    public GUIStyle playerNameStyle;

    public Rect playerLevelRect;
    public GUIStyle playerLevelStyle;

    public Rect playerExperienceRect;
    public GUIStyle playerExperienceStyle;

    public bool display = true;

    float playerExperienceWidth;

    void Awake()
    {
        instance = this;
        // The authored width is kept as the full bar; until the first event the bar shows at that
        // full width.
        playerExperienceWidth = playerExperienceRect.width;
        Player.ExperienceChangeEvent += new PlayerHandler(OnExperienceChange);
    }

    void OnDestroy()
    {
        Player.ExperienceChangeEvent -= new PlayerHandler(OnExperienceChange);
    }

    void OnResize()
    {
        
    }

    void OnGUI()
    {
        if (!display)
            return;

        GUI.DrawTexture(backgroundRect, backgroundTexture);

        GUI.Label(playerNameRect, "FarmTown", playerNameStyle);
        GUI.Label(playerExperienceRect, string.Empty, playerExperienceStyle);
        GUI.Label(playerLevelRect, Player.instance.level.ToString(), playerLevelStyle);
    }

    void OnExperienceChange()
    {
        // The bar is the full width times progress, at least 10: progress 0.3 on a width of 200
        // gives 60, while 0.02 gives 4 and is raised to 10.
        playerExperienceRect.width = playerExperienceWidth * PlayerExperience.GetProgress(Player.instance.experience);
        
        if (playerExperienceRect.width < 10)
            playerExperienceRect.width = 10;
    }
}
