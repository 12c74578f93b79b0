/*
 * Builds one info panel per hero class on the first initAndShow, using the list given through
 * setData, and then replays the tween on every call.
 */
using System.Collections.Generic;
using UnityEngine;
using WhiteCat.Tween;

public class HeroListScript : MonoBehaviour {

    public GameObject content;
    public GameObject heroPanelPrefab;

    public Tweener tweener;

    List<HeroClass> heroes;
    /// <summary>
    /// Set after the first build. Later calls skip building, so the panels reflect the list held at
    /// that time.
    /// </summary>
    private bool initDone;

    public void initAndShow() {
        if(!initDone) {
            for(int i = 0; i < heroes.Count; i++) {
                HeroClass hero = heroes[i];
                GameObject heroObj = Instantiate(heroPanelPrefab);
                heroObj.GetComponent<HeroInfoPanelScript>().init(hero);
                heroObj.transform.SetParent(content.transform, false);
            }
            initDone = true;
        }

        tweener.enabled = true;
    }

    internal void setData(List<HeroClass> heroes) {
        this.heroes = heroes;
    }
}
