/*
 * Shows one entry from a list of titled texts with an icon, a frame, and previous/next buttons
 * labelled with the neighbouring titles, then sizes the scrolling container to fit. It fills in
 * state inherited from TitledTextViewControl: the index, the texts, the title and text fields, the
 * buttons and the tweener. load sets the index and list before drawing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Linq;

public class MonsterViewControl : TitledTextViewControl
{

    public Image image;
    public Image frame;

    public override void updateCurrent()
    {
        string infoText = texts[index].text;
        title.SetText(texts[index].title);
        text.SetText(infoText);

        // The icon is looked up by the title with spaces removed, e.g. "Big Guy" becomes "BigGuy",
        // unless icons are hidden globally.
        string imgName = texts[index].title.Replace(" ", string.Empty);

        print("Img: " + imgName);

        if (IconRemovalScript.hideIcons)
        {
            image.sprite = IconRemovalScript.GetRemovedIcon();
        } else
        {
            image.sprite = SpriteResolver.GetMonsterIcon(imgName);
        }
        
        image.SetNativeSize();
        // The frame is 10 units larger than the native-size icon on each axis.
        frame.rectTransform.sizeDelta = new Vector2(image.rectTransform.sizeDelta.x + 10, image.rectTransform.sizeDelta.y + 10);

        float yStart = image.rectTransform.sizeDelta.y + 10;

        bool firstIndex = (index == 0);

        prevButton.SetActive(!firstIndex);
        if (!firstIndex)
        {
            prevTitle.SetText(texts[index - 1].title);
        }

        bool lastIndex = (index == texts.Count - 1);

        nextButton.SetActive(!lastIndex);
        if (!lastIndex)
        {
            nexttitle.SetText(texts[index + 1].title);
        }

        int textHeight = getHeightForText(infoText);

        text.transform.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(1030, textHeight);
        yStart += textHeight + 100;
        // The container's height is the icon plus 10, plus the text height, plus 100 of padding.
        text.transform.parent.parent.GetComponent<RectTransform>().sizeDelta = new Vector2(0, yStart);
        LayoutRebuilder.ForceRebuildLayoutImmediate(text.transform.parent.parent.GetComponent<RectTransform>());
    }

    private int getHeightForText(string infoText)
    {
        // Rows are estimated as the larger of length/60 and the line count, at 80 units each, with
        // a minimum of 160. Example: 300 characters on 2 lines gives 5 rows, which is 400.
        int estRows = infoText.Length / 60;
        string[] rows = infoText.Split('\n');
        Debug.Log("R: " + rows.Length + " ER:" + estRows);
        return System.Math.Max(80 * (System.Math.Max(estRows, rows.Length)), 160);
    }

    public override void load(int index, List<TitledText> texts)
    {
        print("Loading monster index:" + index);
        this.index = index;
        this.texts = texts;
        updateCurrent();
        // The tweener is enabled only after the content is filled in and sized.
        tweener.enabled = true;
    }
}
