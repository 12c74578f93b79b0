/*
 * Shows CB rewards in a pool of 50 reused entries that a dropdown pages through in blocks of 50.
 * initList must supply the rewards before initAndShow, which builds the pool once; later calls
 * only replay the tween.
 */
using System.Collections.Generic;
using UnityEngine;
using WhiteCat.Tween;

public class CBRewardsScript : MonoBehaviour {

    List<CBReward> cbRewards;
    List<CBRewardPrefabScript> entries = new List<CBRewardPrefabScript>();

    public GameObject content;
    public GameObject cbRewardPrefab;

    public Tweener tweener;

    public void initAndShow() {
        if (entries.Count == 0) {
            createList();
        }
        tweener.enabled = true;
    }

    void createList() {
        // Needs at least 50 rewards, and the pool starts out showing the first 50.
        for (int i = 0; i < 50; i++) {
            CBReward cbReward = cbRewards[i];
            GameObject rewardPrefab = Instantiate(cbRewardPrefab);
            CBRewardPrefabScript rewardPrefabScript = rewardPrefab.GetComponent<CBRewardPrefabScript>();
            rewardPrefabScript.loadInfo(cbReward);
            entries.Add(rewardPrefabScript);
            rewardPrefab.transform.SetParent(content.transform, false);
        }
    }

    public void dropDownChanged(int index) {
        // Page n covers rewards 50n+1 to 50n+50, across seven pages.
        switch (index) {
            case 0:
                loadInfo(1, 50);
                break;
            case 1:
                loadInfo(51, 100);
                break;
            case 2:
                loadInfo(101, 150);
                break;
            case 3:
                loadInfo(151, 200);
                break;
            case 4:
                loadInfo(201, 250);
                break;
            case 5:
                loadInfo(251, 300);
                break;
            case 6:
                loadInfo(301, 350);
                break;
        }
    }

    /// <summary>
    /// start and stop are 1-based and inclusive, so page 2 loads rewards 101..150 into entries
    /// 0..49. For that page the list must hold at least 150 items.
    /// </summary>
    void loadInfo(int start, int stop) {

        int j = 0;
        for (int i = start; i <= stop; i++) {
            entries[j].loadInfo(cbRewards[i - 1]);
            j++;
        }

        content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
    }

    public void initList(List<CBReward> cbRewards) {
        this.cbRewards = cbRewards;
    }
}
