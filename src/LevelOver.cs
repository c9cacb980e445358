/*
 * Prepares the category-ended popup. On sceneLoaded it stores the level, gives the more-levels
 * button its category's materials and purchase event, and writes the header text. When nextLevel
 * finds no level left but a purchase is possible, the categoryOverMustPurchase notification
 * switches the popup to its no-more-levels layout before the popup is shown.
 */
using UnityEngine;
using System.Collections;

public class LevelOver : MonoBehaviour
{
    public GameObject moreLevelsButton;
    public GameObject nextLevelButton;
    public GameObject levelSelectButton;

    public TextMesh levelCategoryText;
    //used for another text
    public TextMesh alternativeText;

    /// <summary>
    /// Material pairs per category: in setButtonByCategory each field ending in N becomes the
    /// regular material and each field ending in H the highlight material.
    /// </summary>
    public Material easiestN;
    public Material easiestH;
    public Material easyN;
    public Material easyH;
    public Material normalN;
    public Material normalH;
    public Material hardN;
    public Material hardH;
    public Material hardestN;
    public Material hardestH;

    /// <summary>
    /// Local position that the level select button moves to when the next-level button is hidden.
    /// </summary>
    public Vector3 noMoreLevelsButtonPosition;
    private Level currentLevel;

    /// <summary>
    /// Notification name sent from LevelInterationManagerScript.nextLevel; it is static, so sender
    /// and listener share one string.
    /// </summary>
    public static string categoryOverMustPurchase = "categoryOverMustPurchase";

    public string header = "Your";
    public string footer = "levels are over!";
    public string noMoreLevelsText1 = "All your levels are over!";
    public string noMoreLevelsText2 = "To continue playing buy more!";

    private void OnEnable()
    {
        NotificationCenter.instance.addListener(NotificationCenter.sceneLoaded, getLevelInfo);
        NotificationCenter.instance.addListener(categoryOverMustPurchase, noMoreLevels);
    }
    private void OnDisable()
    {
        NotificationCenter.instance.removeListener(NotificationCenter.sceneLoaded, getLevelInfo);
        NotificationCenter.instance.removeListener(categoryOverMustPurchase, noMoreLevels);
    }

    /// <summary>
    /// Requires currentLevel from getLevelInfo. The renderer gets the regular material at once, and
    /// ButtonScript receives both materials plus the purchase event to send. A category outside
    /// these five cases leaves the button unchanged.
    /// </summary>
    private void setButtonByCategory()
    {
        MeshRenderer meshRenderer = moreLevelsButton.GetComponent<MeshRenderer>();
        ButtonScript buttonScript = moreLevelsButton.GetComponent<ButtonScript>();

        switch (currentLevel.packageCategory)
        {
            case Level.Categories.Easiest:
                {
                    meshRenderer.material = easiestN;
                    buttonScript.regularMaterial = easiestN;
                    buttonScript.highlightMaterial = easiestH;
                    buttonScript.eventName = NotificationCenter.purchaseEasiest;
                    break;
                }

            case Level.Categories.Easy:
                {
                    meshRenderer.material = easyN;
                    buttonScript.regularMaterial = easyN;
                    buttonScript.highlightMaterial = easyH;
                    buttonScript.eventName = NotificationCenter.purchaseEasy;
                    break;
                }

            case Level.Categories.Normal:
                {
                    meshRenderer.material = normalN;
                    buttonScript.regularMaterial = normalN;
                    buttonScript.highlightMaterial = normalH;
                    buttonScript.eventName = NotificationCenter.purchaseNormal;
                    break;
                }

            case Level.Categories.Hard:
                {
                    meshRenderer.material = hardN;
                    buttonScript.regularMaterial = hardN;
                    buttonScript.highlightMaterial = hardH;
                    buttonScript.eventName = NotificationCenter.purchaseHard;
                    break;
                }

            case Level.Categories.Hardest:
                {
                    meshRenderer.material = hardestN;
                    buttonScript.regularMaterial = hardestN;
                    buttonScript.highlightMaterial = hardestH;
                    buttonScript.eventName = NotificationCenter.purchaseHarder;
                    break;
                }
        }
    }
    private void getLevelInfo(Hashtable data)
    {
        currentLevel = (Level)data["level"];
        setButtonByCategory();
        // With the default header and footer this reads, for example, "Your Easy levels are
        // over!".
        levelCategoryText.text = header + " " + currentLevel.packageCategory.ToString() + " " + footer;
    }
    /// <summary>
    /// Ignores its data. getLevelInfo on a later sceneLoaded rewrites levelCategoryText, but
    /// nothing shown here re-enables the next-level button.
    /// </summary>
    private void noMoreLevels(Hashtable data)
    {
        nextLevelButton.SetActive(false);
        levelSelectButton.transform.localPosition = noMoreLevelsButtonPosition;
        levelCategoryText.text = noMoreLevelsText1;
        alternativeText.text = noMoreLevelsText2;
    }
}
