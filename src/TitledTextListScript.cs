/*
 * Fills a list panel with buttons built from one of three data sources, each set beforehand
 * through a setData overload. On the first initAndShow, resources take precedence over language
 * texts, which take precedence over a plain text list; later calls only replay the tween. Text
 * buttons report their index back through load, which passes it on to the view control together
 * with the list currently shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TitledTextListScript : MonoBehaviour
{
    public GameObject ButtonPrefab;
    public GameObject ListContent;
    public TitledTextViewControl viewControl;
    public WhiteCat.Tween.Tweener tweener;
    public Dropdown langDD;
    private List<TitledText> texts;
    private Dictionary<string, List<TitledText>> langTexts;
    private List<Resource> resources;
    private bool initDone = false;

    public void initAndShow() {
        if(!initDone)
        {
            if(resources != null)
            {
                for (int i = 0; i < resources.Count; i++)
                {
                    Resource resource = resources[i];

                    GameObject buttonGO = Instantiate(ButtonPrefab);
                    ImgTitledButtonScript imageTitleScript = buttonGO.GetComponent<ImgTitledButtonScript>();
                    imageTitleScript.init(resource);
                    buttonGO.transform.SetParent(ListContent.transform, false);
                    SizeHelper.AdjustHeight(ListContent);
                }
            }else if(langTexts != null)
            {
                // Language texts start on the "EN" entry; a dictionary without that key makes the
                // indexer throw KeyNotFoundException.
                this.init(langTexts["EN"]);
            }else if(texts != null)
            {
                this.init(texts);
            }
            
            // Set even when no source was given, so data supplied afterwards is not built by later
            // calls.
            initDone = true;
        }

        tweener.enabled = true;
    }

    public void setData(Dictionary<string, List<TitledText>> langTexts)
    {
        this.langTexts = langTexts;
    }

    public void onLangChange()
    {
        string lang = langDD.options[langDD.value].text;
        // Rebuilds the list for the language shown in the dropdown, so option texts must match the
        // dictionary keys.
        init(langTexts[lang]);
    }

    public void setData(List<TitledText> texts)
    {
        this.texts = texts;
    }

    private void init(List<TitledText> texts)
    {
        clearContent();
        // Kept so that load resolves a button index against the list on screen.
        this.texts = texts;
        for (int i = 0; i < texts.Count; i++)
        {
            TitledText text = texts[i];

            GameObject buttonGO = Instantiate(ButtonPrefab);
            TitledButtonScript titleScript = buttonGO.GetComponent<TitledButtonScript>();
            titleScript.init(text, i, this);
            buttonGO.transform.SetParent(ListContent.transform, false);
        }

        SizeHelper.AdjustHeight(ListContent);
    }

    public void setData(List<Resource> resources)
    {
        this.resources = resources;
    }

    private void clearContent()
    {
        for (int i = ListContent.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(ListContent.transform.GetChild(i).gameObject);
        }
    }

    internal void load(int index)
    {
        viewControl.load(index, texts);
    }
}
