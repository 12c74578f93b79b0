/*
 * Estimates how many hours remain until research reaches a chosen limit, shows that estimate and a
 * clock time, and hands the delay to the notification script as seconds. Two rows of selectable
 * boxes pick a generation rate and a limit from fixed tables, and their indices are kept in
 * PlayerPrefs. Two text fields supply an hour offset and an amount already collected. Every change
 * to a box, the offset or the collected amount runs updateTime, which recomputes hoursToNotif.
 * scheduleNotif later reads that stored value, so it schedules whatever the last recomputation
 * produced.
 */
using System;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using WhiteCat.Tween;

public class ResearchAlarmScript : MonoBehaviour
{

    public GameObject[] generationBoxes;
    public GameObject[] limitBoxes;

    public TextMeshProUGUI genText;
    public TextMeshProUGUI offsetInput;
    public TextMeshProUGUI uncollectedInput;

    public NotificationControlScript notificationScript;

    private Color baseColor;
    private Color selectedColor;

    /// <summary>
    /// The click handlers pass a box index straight into these tables, so box order must match
    /// table order and every index must stay in range.
    /// </summary>
    private int[] generations = { 54, 108, 163 };
    private int[] limits = { 1065, 2130, 3195, 4260 };

    private int genIndex = 0;
    private int limitIndex = 0;
    /// <summary>
    /// Delay in hours from the last updateTime run; scheduleNotif reads it without recomputing.
    /// </summary>
    private double hoursToNotif = 0;

    public Tweener tweener;

    // Use this for initialization
    void Start()
    {
        // Parsed before loadData because resetBoxes and the highlight both read these colours;
        // without this they would still hold default Color values.
        ColorUtility.TryParseHtmlString("#444444FF", out baseColor);
        ColorUtility.TryParseHtmlString("#1F9825FF", out selectedColor);

        loadData();
    }

    void loadData()
    {
        resetBoxes(generationBoxes);
        resetBoxes(limitBoxes);

        // Stored indices are used unchecked, so a saved value past an array's length throws on the
        // lines below.
        genIndex = PlayerPrefs.GetInt("RESEARCH_GEN_INDEX", 0);
        limitIndex = PlayerPrefs.GetInt("RESEARCH_LIMIT_INDEX", 0);

        generationBoxes[genIndex].transform.Find("Frame").GetComponent<Image>().color = selectedColor;
        limitBoxes[limitIndex].transform.Find("Frame").GetComponent<Image>().color = selectedColor;

        updateTime();
    }

    void updateTime()
    {
        int gen = generations[genIndex];
        int limit = limits[limitIndex];

        float offsetF = 0;
        // A parse failure shows a dialog and leaves the offset at 0, so the estimate still updates
        // without it.
        string offset = offsetInput.text.Trim();
        if (offset.Length > 0)
        {
            try
            {
                offset = offset.Replace("−", "-"); //FIX FOR IOS MINUS CHARACTER
                offsetF = float.Parse(offset, NumberStyles.Any, CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                FindObjectOfType<DialogPanelScript>().showPanel("Error", "EXCEPTION PARSE: " + e.Message);
            }
        }

        int collected = 0;
        string collect = uncollectedInput.text.Trim();
        if (collect.Length > 0)
        {
            try
            {
                collected = int.Parse(collect, NumberStyles.Any, CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                FindObjectOfType<DialogPanelScript>().showPanel("Error", "EXCEPTION PARSE: " + e.Message);
            }
        }

        // Worked example: rate 54 and limit 1065 with nothing collected gives 1065 / 54 ≈ 19.72,
        // rounded to 19.7 hours; collecting more than the limit makes this negative.
        int remainResearch = limit - collected;

        double baseTimeTo = Math.Round((double)remainResearch / gen, 1);

        string info = "Limit will be reached in " + baseTimeTo + " hours.";

        // Offsets within ±0.01 hours count as none. With an offset of -2 the delay becomes 17.7
        // hours; a result below zero is clamped to 0.1 and the clock line is replaced by a
        // warning.
        if (offsetF > 0.01 || offsetF < -0.01)
        {
            hoursToNotif = baseTimeTo + offsetF;
            if (hoursToNotif < 0) { hoursToNotif = 0.1; info = "Negative Offset is longer than the hours to limit."; }
            else
            {
                DateTime notif = DateTime.Now.AddHours(hoursToNotif);
                info += "\nNotification will be shown at: " + notif.ToString("H:mm");
                // The offset is printed as a magnitude, with its sign turned into "later" or
                // "sooner".
                info += "\n" + ((offsetF > 0) ? offsetF : offsetF * -1) + " hours " + ((offsetF > 0) ? "later" : "sooner") + " due to offset.";
            }
        }
        else
        {
            hoursToNotif = baseTimeTo;
            // Past the limit already: clamped like a negative offset, so the delay stays positive.
            if (hoursToNotif < 0) { hoursToNotif = 0.1; }
            DateTime notif = DateTime.Now.AddHours(hoursToNotif);
            info += "\nNotification will be shown at: " + notif.ToString("H:mm");
        }

        genText.SetText(info);
    }

    public void setUncollectedInfo(string uncollectedResearch)
    {
        // Writes to the TMP_InputField two levels above the displayed text component rather than
        // to that component itself.
        uncollectedInput.transform.parent.parent.GetComponent<TMP_InputField>().text = uncollectedResearch;

        

        updateTime();

        tweener.enabled = true;
    }

    public void offsetChanged()
    {
        updateTime();
    }

    public void generationBoxClicked(int i)
    {
        resetBoxes(generationBoxes);

        genIndex = i;
        PlayerPrefs.SetInt("RESEARCH_GEN_INDEX", genIndex);
        PlayerPrefs.Save();

        generationBoxes[i].transform.Find("Frame").GetComponent<Image>().color = selectedColor;

        updateTime();
    }

    public void limitBoxClicked(int i)
    {
        resetBoxes(limitBoxes);

        limitIndex = i;
        PlayerPrefs.SetInt("RESEARCH_LIMIT_INDEX", limitIndex);
        PlayerPrefs.Save();

        limitBoxes[i].transform.Find("Frame").GetComponent<Image>().color = selectedColor;

        updateTime();
    }

    void resetBoxes(GameObject[] boxes)
    {
        foreach (GameObject bb in boxes)
        {
            bb.transform.Find("Frame").GetComponent<Image>().color = baseColor;
        }

    }

    public void scheduleNotif()
    {

        // Fractional seconds are truncated: 17.7 hours becomes 63720 seconds, and the 0.1-hour
        // clamp becomes 360.
        int seconds = (int)(hoursToNotif * 60 * 60);

        notificationScript.ScheduleResearchAlarm(seconds);
    }
}
