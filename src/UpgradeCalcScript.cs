/*
 * Calculates the XP needed to raise an item between two levels and the XP returned by recycling
 * it, for the rarity chosen from a row of boxes. The chosen rarity index selects a multiplier and
 * its box frame is highlighted. refreshInfo recomputes the text from the two level inputs.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UpgradeCalcScript : MonoBehaviour
{
    public GameObject[] rarityBoxes;
    public TextMeshProUGUI currentLvlInput;
    public TextMeshProUGUI targetLvlInput;
    public TextMeshProUGUI infoText;

    
    Color baseColor;
    Color selectedColor;

    private int rarityIndex = 0;

    /// <summary>
    /// One multiplier per rarity index, so rarityIndex must stay below six.
    /// </summary>
    private int[] multipliers = {
        100,
        150,
        200,
        250,
        300,
        400
    };

    // Start is called before the first frame update
    void Start()
    {
        ColorUtility.TryParseHtmlString("#444444FF", out baseColor);
        ColorUtility.TryParseHtmlString("#C31A1AFF", out selectedColor);
        load();
    }


    void load(){

        for(var i = 0; i < rarityBoxes.Length; i++){
            var c = ColorResolveScript.getColorForRarity(i);
            rarityBoxes[i].transform.Find("Background").GetComponent<Image>().color = c;
        }

        rarityBoxes[rarityIndex].transform.Find("Frame").GetComponent<Image>().color = selectedColor;
        

        refreshInfo();
    }

    public void refreshInfo(){

        var mult = multipliers[rarityIndex];

        var currentTxt = currentLvlInput.text.Trim();
        var goalTxt = targetLvlInput.text.Trim();

        if(currentTxt.Length == 0 || goalTxt.Length == 0){
            infoText.SetText("Make sure the input is correct.");
            return;
        }

        int current, goal;
        if(!int.TryParse(currentTxt, out current) || !int.TryParse(goalTxt, out goal)){
            infoText.SetText("Make sure the input is correct.");
            return;
        }
        var remainingLevels = goal - current;
        



        var info = string.Empty;

        // 90% of the XP from level 1 to the current level, truncated. With multiplier 100 and
        // level 3 this is 300 x 0.9 = 270.
        var retireXp = (int) ((current * mult)/2 * (current-1) * 0.9);

        if(current > 1){
            info = "XP Gained from Recycle/Retire: " + retireXp + " (Excluding base value).\n";
        }

        if(remainingLevels < 1){

            info += "Enter a target level higher than your current to get upgrade info.";
            infoText.SetText(info);
            return;
        }

        // Reaching level L from 1 costs multiplier/2 x L x (L-1), and the result is that cost for
        // goal minus that cost for current. With multiplier 100 from level 3 to 5: 1000 - 300 =
        // 700.
        var upXpReq = (goal * mult / 2 * (goal-1)) - (current * mult / 2 * (current -1));

        info += "\n" + "XP Required to Reach Target: " + upXpReq + " (Excluding Evolution(s)).";
        infoText.SetText(info);
    }

    public void rarityClicked(int i){
        // All frames are reset before the new one is marked, so only one box shows as selected.
        resetBoxes(rarityBoxes);
        rarityIndex = i;
        rarityBoxes[rarityIndex].transform.Find("Frame").GetComponent<Image>().color = selectedColor;

        refreshInfo();
    }

    void resetBoxes(GameObject[] boxes){
        foreach (var box in boxes)
        {
            box.transform.Find("Frame").GetComponent<Image>().color = baseColor;
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
