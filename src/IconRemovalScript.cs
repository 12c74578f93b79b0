/*
 * Swaps tagged objects between their normal and replacement versions based on the saved HIDE_ICONS
 * flag, and turns the flag off once the launch count passes a saved threshold. The found objects
 * are kept in static lists, so later calls to FixIcons from anywhere also act on objects hidden by
 * earlier calls. When hiding, sprites on objects tagged for removal are set to one shared
 * placeholder loaded from Resources. Start also hides the feedback button whenever icons are
 * hidden.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class IconRemovalScript : MonoBehaviour
{    
    public static bool hideIcons = false;
    private static bool initDone= false;

    public GameObject FeedbackButton;

    private static List<GameObject> objectsToHide = new List<GameObject>();
    private static List<GameObject> objectsReplacements = new List<GameObject>();

    static Sprite removedByEpic;

    public bool editorHide = true;
    
    // Start is called before the first frame update
    void Start()
    {       
        // In the editor, the inspector flag overwrites the saved preference before FixIcons reads
        // it, so the hidden state can be tested without changing saved data by hand.
        if (Application.isEditor) {
            PlayerPrefs.SetInt("HIDE_ICONS", editorHide ? 1 : 0);
            Debug.Log("Hide Icons Editor: " + editorHide);
        }

        FixIcons();

        FeedbackButton.SetActive(!hideIcons);
    }

    public static void FixIcons() {
        // Objects hidden by an earlier call are kept, as the tag search finds active objects only;
        // destroyed ones are dropped and none is listed twice.
        objectsToHide = objectsToHide.Where(go => go != null).Union(GameObject.FindGameObjectsWithTag("Icons_Hide")).ToList();
        objectsReplacements = objectsReplacements.Where(go => go != null).Union(GameObject.FindGameObjectsWithTag("Icons_Replacement")).ToList();

        hideIcons = PlayerPrefs.GetInt("HIDE_ICONS", 0) == 1;

        int launches = PlayerPrefs.GetInt("RATE_LAUNCHES", 0);
        int iconsLaunches = PlayerPrefs.GetInt("ICONS_LAUNCHES", -1);
        Debug.Log("Launches: " + launches + "   IL: " + iconsLaunches);
        // The default of -1 turns this override off; with ICONS_LAUNCHES at 5 and RATE_LAUNCHES at
        // 6, icons are shown even when HIDE_ICONS is 1.
        if (iconsLaunches > 0 && launches > iconsLaunches) {
            hideIcons = false;
        }


        Debug.Log("Hide Icons: " + hideIcons);

        init();
        foreach (GameObject go in objectsToHide) {
            go.SetActive(!hideIcons);
        }
        foreach (GameObject go in objectsReplacements) {
            go.SetActive(hideIcons);
        }

        if (hideIcons) {
            GameObject[] objects = GameObject.FindGameObjectsWithTag("Icons_Remove");
            foreach (GameObject go in objects) {
                go.GetComponent<Image>().sprite = removedByEpic;
            }
        }
    }

    /// <summary>
    /// Loads the placeholder sprite once; GetRemovedIcon calls this too, so the sprite is available
    /// even if FixIcons never ran.
    /// </summary>
    private static void init() {
        if (initDone) return;

        removedByEpic = Resources.Load<Sprite>("Images/Shared/unknown");

        initDone = true;
    }

    internal static Sprite GetRemovedIcon() {
        if (!initDone) init();
        return removedByEpic;
    }
}
