/*
 * Shows the heroes and weapons tied to the event chosen in a dropdown. The dropdown is filled once
 * from the events that report hasCB, and each is keyed by cb_name in a dictionary that
 * eventChanged reads back through the selected option's text. Either initShow overload fills the
 * dropdown on first use, selects an entry and plays the tween.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using WhiteCat.Tween;

public class CBEventListScript : MonoBehaviour {

    /// <summary>
    /// init sets this so that initDD runs only once; Dictionary.Add throws on a repeated cb_name,
    /// so the names must also be unique across events.
    /// </summary>
    bool initDone = false;
    List<GameEventHolder> events;
    Dictionary<string, GameEventHolder> eventNameDic = new Dictionary<string, GameEventHolder>();

    public Tweener tweener;

    public GameObject content;
    public GameObject heroPrefab;
    public GameObject vertSpacePrefab;
    public GameObject weaponBookPrefab;
    public GameObject weaponGroupPrefab;
    public Dropdown eventsDD;
    List<Dropdown.OptionData> ddOptions;

    public void initShow() {
        init();

        // eventChanged is called directly so the content is built even when option 0 was already
        // selected and the dropdown fires nothing.
        eventsDD.value = 0;
        eventChanged(0);
        tweener.enabled = true;
    }
    public void initShow(GameEventHolder eventHolder) {
        init();
        
        // Falls back to the first option when no option text equals the holder's cb_name.
        int index = 0;
        for (int i = 0; i < eventsDD.options.Count; i++) {
            if (eventsDD.options[i].text.Equals(eventHolder.cb_name)) {
                index = i;
                break;
            }
        }
        // Setting a different value fires the dropdown's change handler, and that handler rebuilds
        // the content; the value already shown fires nothing, so the content is rebuilt here.
        if (eventsDD.value == index) {
            eventChanged(index);
        } else {
            eventsDD.value = index;
        }
        tweener.enabled = true;
    }

    void init() {
        if (initDone) { return; }
        initDD();
        initDone = true;
    }

    public void initDD() {
        events = EventNames.getEvents();
        eventsDD.ClearOptions();

        ddOptions = new List<Dropdown.OptionData>();
        foreach (GameEventHolder holder in events) {
            if(holder.hasCB()) {
                eventNameDic.Add(holder.cb_name, holder);
                ddOptions.Add(new Dropdown.OptionData(holder.cb_name));
            }
        }
        eventsDD.AddOptions(ddOptions);
    }

    public void eventChanged(int index) {
        Debug.Log("Event Change");
        clearContent();
        
        string ev = eventsDD.options[index].text;
        List<HeroSubClass> heroes = eventNameDic[ev].heroes;

        int heroCount = 0;
        // Height starts at 30 and adds 20 per hero for its spacer, and each rarity card adds 180
        // below. One hero with two rarities gives 30 + 20 + 360 = 410 before the weapon group's
        // own reported height is added.
        int heightSize = 30; // with top padding
        foreach (HeroSubClass hero in heroes) {
            // Adds one card per rarity the hero lists, then a single spacer after that hero's
            // cards.
            foreach (int r in hero.rarities) {
                GameObject heroObj = Instantiate(heroPrefab);
                heroObj.GetComponent<MyHeroRarityScript>().init(hero, r);
                heroObj.transform.SetParent(content.transform, false);
                heroCount++;
            }

            GameObject vertSpace = Instantiate(vertSpacePrefab);
            vertSpace.transform.SetParent(content.transform, false);
            heightSize += 20;
        }
        int heroHeight = 180;
        int heightSizeBeforeWeps = heightSize + heroHeight * heroCount;

        GameObject weaponGroup = Instantiate(weaponGroupPrefab);

        List<BaseWeapon> eventWeapons = eventNameDic[ev].weapons;
        int wepGroupSize = weaponGroup.GetComponent<WeaponGroupScript>().init("Event Weapons", eventWeapons);

        weaponGroup.transform.SetParent(content.transform, false);

        content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, heightSizeBeforeWeps + wepGroupSize);
        content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);


    }

    void clearContent() {
        for (int i = content.transform.childCount - 1; i >= 0; i--) {
            DestroyImmediate(content.transform.GetChild(i).gameObject);
        }
    }
}
