/*
 * Shows one entry of a list of titled texts at a time, with previous and next buttons labelled by
 * the neighbouring titles. load stores the list and position, draws the entry and enables the
 * tweener; prev and next step once and redraw.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using WhiteCat.Tween;

public class TitledTextViewControl : MonoBehaviour
{
    public TextMeshProUGUI title;
    public TextMeshProUGUI text;
    public GameObject content;

    public GameObject prevButton;
    public GameObject nextButton;
    public TextMeshProUGUI prevTitle;
    public TextMeshProUGUI nexttitle;
    public Tweener tweener;

    protected int index;
    protected List<TitledText> texts;


    public void prev(){
        // The buttons are hidden at the list's ends, so index stays in range as long as only they
        // call these.
        index--;
        updateCurrent();
    }

    public void next(){
        index++;
        updateCurrent();
    }

    public virtual void updateCurrent(){
        
        var currentText = texts[index].text;
        title.SetText(texts[index].title);
        text.SetText(currentText);


        var px = 1200;
        var len = currentText.Length;
        // Gives 1200 units of height per started block of 450 characters: 449 characters give 1200
        // and 900 give 3600. The content is then scrolled back to the top.
        var lines = 1 + (len/450);

        content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, px * lines);
        content.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,0);

        var isFirst = index == 0;
        prevButton.SetActive(!isFirst);
        if(!isFirst){
            prevTitle.SetText(texts[index-1].title);
        }
        var isLast = index == texts.Count-1;
        nextButton.SetActive(!isLast);
        if(!isLast){
            nexttitle.SetText(texts[index+1].title);
        }

    }


    public virtual void load(int index, List<TitledText> texts){
        print("Loading text:" + index);
        this.index = index;
        this.texts = texts;

        updateCurrent();
        tweener.enabled = true;

    }
}
