/*
 * Shows daily rewards through a pool of 50 reused entries that a dropdown pages through in blocks
 * of 50. setData must run before initAndShow, which builds the pool from the first 50 rewards
 * once; later calls only replay the tween.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WhiteCat.Tween;

public class DailyRewardsScript : MonoBehaviour {

    List<DailyReward> rewards;
    List<DailyRewardPrefabScript> entries = new List<DailyRewardPrefabScript>();

    public GameObject content;
    public GameObject cbRewardPrefab;

    public Tweener tweener;

    public void initAndShow() {
        if(entries.Count == 0) { createList(); }
        tweener.enabled = true;
    }

    void createList() {
        // Needs at least 50 rewards to fill the pool.
        for(int i = 0; i < 50; i++) {
            DailyReward cbReward = rewards[i];
            GameObject rewardPrefab = Instantiate(cbRewardPrefab);
            DailyRewardPrefabScript rewardPrefabScript = rewardPrefab.GetComponent<DailyRewardPrefabScript>();
            rewardPrefabScript.loadInfo(cbReward);
            entries.Add(rewardPrefabScript);
            rewardPrefab.transform.SetParent(content.transform, false);
        }
    }
    
    public void dropDownChanged(int index) {
        switch(index) {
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

    void loadInfo(int start, int stop) {

        int j = 0;
        for(int i = start; i <= stop; i++) {
            // Positions past the end of the list hide their entry instead of reading it. With 320
            // rewards, page 6 (301..350) shows 20 entries and hides 30, and hidden entries are
            // reactivated when a lower page is loaded.
            if(i > rewards.Count) {
                entries[j].gameObject.SetActive(false);
                j++;
            } else {
                entries[j].gameObject.SetActive(true);
                entries[j].loadInfo(rewards[i - 1]);
                j++;
            }
        }

        // Scrolls back to the top after each page change.
        content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
    }

    public void setData(List<DailyReward> rewards) {
        this.rewards = rewards;
    }
}
