/*
 * Fills a list with BP challenge check rows, then sizes the list and re-enables its tweener. The
 * rows are either the remaining challenges across several sections, or every challenge of one
 * section. Both show methods clear the old rows first, create new rows from prefabs under content,
 * and set the content height from the row counts through SizeHelper.
 */
using System.Collections.Generic;
using UnityEngine;
using WhiteCat.Tween;
using TMPro;
using UnityEngine.UI;

public class BPCheckListPanel : MonoBehaviour
{
    public TextMeshProUGUI title;
    public GameObject content;
    public GameObject bpCheckPrefab;
    public GameObject dividerPrefab;
    public Tweener tweener;
    
    public void show(List<BPInfoPrefabScript> sectionScripts)
    {
        clearContent();
        
        title.SetText("Remaining Challenges");
        int numChild = 0;
        int numDividers = 0;
        foreach (BPInfoPrefabScript infoScript in sectionScripts)
        {
            // Only sections whose stats show fewer done than total get a divider. The divider is
            // added even if BPCheckUtil then reports every challenge in that section done.
            if (infoScript.getStats().countDone < infoScript.getStats().totalCount)
            {

                BPSection section = infoScript.getSection();
                GameObject weekDividerGo = GameObject.Instantiate(dividerPrefab);
                weekDividerGo.GetComponent<BPWeekDividerScript>().init(section);
                weekDividerGo.transform.SetParent(content.transform, false);
                for (int i = 0; i < section.challenges.Count; i++)
                {
                    // Rows that BPCheckUtil reports done are skipped, so numChild counts only the
                    // rows actually added.
                    if (!BPCheckUtil.IsDone(infoScript.getSeason(), section.name, i))
                    {
                        BPChallenge currChal = section.challenges[i];
                        GameObject bpCheckGo = GameObject.Instantiate(bpCheckPrefab);
                        bpCheckGo.GetComponent<BPChallengeCheckPrefabScript>().init(currChal, infoScript,
                            infoScript.getSeason(),section.name, i, true);
                        bpCheckGo.transform.SetParent(content.transform, false);
                        numChild++;
                    }
                }
            
                numDividers++;
            }
        }

        var rectTransform = content.GetComponent<RectTransform>();
        // Rows and dividers come from different prefabs, so each count is measured against its own
        // prefab and the two heights are added. Only the height is driven; sizeDelta's x stays 0.
        var challengesHeight = SizeHelper.CalculateHeight( bpCheckPrefab.GetComponent<RectTransform>(), numChild, content.GetComponent<VerticalLayoutGroup>(), 100);
        var dividerHeight = SizeHelper.CalculateHeight( dividerPrefab.GetComponent<RectTransform>(), numDividers, content.GetComponent<VerticalLayoutGroup>(), 100);
        rectTransform.sizeDelta = new Vector2(0, challengesHeight + dividerHeight);
        tweener.enabled = true;
    }
    public void show(BPSection section, int season, BPInfoPrefabScript infoScript)
    {
        clearContent();
        title.SetText(section.name + " - Tracking");
        for (int i = 0; i < section.challenges.Count; i++)
        {
            BPChallenge currChal = section.challenges[i];
            GameObject bpCheckGo = GameObject.Instantiate(bpCheckPrefab);
            bpCheckGo.GetComponent<BPChallengeCheckPrefabScript>().init(currChal, infoScript, season,section.name, i, false);
            bpCheckGo.transform.SetParent(content.transform, false);
        }
        var rectTransform = content.GetComponent<RectTransform>();
        // The height covers every challenge in the section, since none are skipped here.
        rectTransform.sizeDelta = new Vector2(0,
            SizeHelper.CalculateHeight(bpCheckPrefab.GetComponent<RectTransform>(), section.challenges.Count,
                content.GetComponent<VerticalLayoutGroup>(), 100));
        tweener.enabled = true;
    }

    private void clearContent()
    {
        // Walks backward because DestroyImmediate detaches each child at once, shifting the
        // indices of the later children. Immediate rather than deferred destruction keeps old rows
        // out of the layout before new ones are added in the same frame.
        for (var i = content.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(content.transform.GetChild(i).gameObject); 
        } 
    }
}
