/*
 * Shows battle pass challenge sections as a scrolling list of prefabs, built only when first
 * needed. init stores new data and, if a list was already built from earlier data, clears it so
 * initAndShow rebuilds it. initAndShow creates one BPInfoPrefabScript per section, sizes the
 * content, passes the scripts to the summary, refreshes the stats and then enables the tween.
 * Section scripts call showImage to open a guide image and statsUpdated to refresh the summary.
 * The remaining methods record an analytics event and open an external social profile.
 */
using IngameDebugConsole;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;

public class PvPBPChallengeScript : MonoBehaviour
{

    public GameObject content, bpInfoPrefab;
    public WhiteCat.Tween.Tweener tweener;

    public FullImageScript imageScript;
    public BPCheckListPanel checkListPanel;
    public BPSummaryScript summaryScript;

    private BPData bpdata;

    private List<BPInfoPrefabScript> sectionScripts;

    private bool initDone = false;

    public void init(BPData bpdata)
    {
        // The list is cleared only if it was built from earlier data. initAndShow reads bpdata, so
        // init must have been called with data first.
        if(this.bpdata != null && initDone)
        {
            clearContent();
            initDone = false;
        }
        this.bpdata = bpdata;
    }

    public void initAndShow()
    {
        if (!initDone)
        {
            // A new list is made for each build; the previous section objects were destroyed in
            // clearContent.
            sectionScripts = new List<BPInfoPrefabScript>();
            for (int i = 0; i < bpdata.sections.Count; i++)
            {
                BPSection section = bpdata.sections[i];
                GameObject go = Instantiate(bpInfoPrefab);
                BPInfoPrefabScript script = go.GetComponent<BPInfoPrefabScript>();
                script.init(section, this, bpdata.season, checkListPanel);
                sectionScripts.Add(script);
                go.transform.SetParent(content.transform, false);
            }
            RectTransform rect = content.GetComponent<RectTransform>();
            // An x of 0 makes the width equal to the anchor span. The height comes from
            // SizeHelper, given the prefab rect, the section count, the layout group and 100.
            rect.sizeDelta = new Vector2(0, SizeHelper.CalculateHeight(bpInfoPrefab.GetComponent<RectTransform>(), bpdata.sections.Count, content.GetComponent<VerticalLayoutGroup>(), 100f));

            summaryScript.SetSections(sectionScripts);
            summaryScript.updateStats();

            initDone = true;
        }
        tweener.enabled = true;
    }

    public void showImage(BPSection section)
    {
        // The section's guide is passed on as the map name, while analytics records the section's
        // name.
        string mapName = section.guide;
        Analytics.CustomEvent("CheckBPChallenge", new Dictionary<string, object>
            {
                {"guide", section.name }
            });
        imageScript.loadImage(section.name, mapName);
    }

    internal void statsUpdated()
    {
        summaryScript.updateStats();
    }

    private void clearContent()
    {
        for (int i = content.transform.childCount - 1; i >= 0; i--)
        {
            // Children are destroyed from the last back to index 0, because DestroyImmediate
            // shifts the later indices.
            DestroyImmediate(content.transform.GetChild(i).gameObject);
        }
    }

    public void openTwitter()
    {
        // Every social button logs the same event name, and the target value tells them apart.
        Analytics.CustomEvent("FollowGarrotix", new Dictionary<string, object>
            {
                {"target", "twitter" }
            });
        Application.OpenURL("https://twitter.example/streamer");
    }
    public void openYoutube()
    {
        Analytics.CustomEvent("FollowGarrotix", new Dictionary<string, object>
            {
                {"target", "youtube" }
            });
        Application.OpenURL("https://www.youtube.example/channel/streamer");
    }
    public void openTwitch()
    {
        Analytics.CustomEvent("FollowGarrotix", new Dictionary<string, object>
            {
                {"target", "twitch" }
            });
        Application.OpenURL("https://www.twitch.example/streamer");
    }
    public void openInstagram()
    {
        Analytics.CustomEvent("FollowGarrotix", new Dictionary<string, object>
            {
                {"target", "instagram" }
            });
        Application.OpenURL("https://www.instagram.example/streamer/");
    }
    public void openPatreon()
    {
        Analytics.CustomEvent("FollowGarrotix", new Dictionary<string, object>
            {
                {"target", "patreon" }
            });
        Application.OpenURL("https://www.patreon.example/streamer");
    }
}
