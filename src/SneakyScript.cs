using UnityEngine;
using TMPro;
using MaterialUI;

using WhiteCat.Tween;

/// <summary>
/// A hidden panel opens after repeated taps and shows a random seven-digit number. Entering the
/// number derived from it sets the adFree and SLEVEL preferences.
/// </summary>
public class SneakyScript : MonoBehaviour
{
    public TextMeshProUGUI magicNr;
    public TMP_InputField input;

    public Tweener tweener;
    private int clicks;

    private int mNR;

    /// <summary>
    /// The first reveal comes on the sixth tap. The counter resets to 0 and is then incremented, so
    /// later reveals come every fifth tap. The number is generated once and then kept.
    /// </summary>
    public void clicked()
    {
        if(clicks == 5)
        {
            if(mNR == 0)
            {
                generatemNR();
            }
            tweener.enabled = true;
            clicks = 0;
        }
        clicks++;
    }

    private void generatemNR()
    {
        System.Random r = new System.Random();
        // Next(8999999) plus 1000000 gives 1000000 to 9999998, always seven digits, which
        // validate's substrings rely on.
        mNR = r.Next(8999999) + 1000000;

        magicNr.SetText(mNR + "");
    }

    public void validate()
    {
        string nr = mNR + "";

        // The seven digits are split into groups of two, one, two and two, which feed the formula
        // below.
        int secretNr = int.Parse(nr.Substring(0, 2));
        int securedNr = int.Parse(nr.Substring(2, 1));
        int encryptedNr = int.Parse(nr.Substring(3, 2));
        int decryptedNr = int.Parse(nr.Substring(5, 2));

        int solution = secretNr * securedNr + securedNr + (decryptedNr + encryptedNr / (securedNr + 1)) * encryptedNr * (securedNr + decryptedNr);
        // int.Parse throws if the input is not a plain integer.
        int inputNr = int.Parse(input.text.Trim());

        if (inputNr == solution)
        {
            ToastManager.Show("Input Valid", null);
            PlayerPrefs.SetInt("adFree", 1);
            PlayerPrefs.SetInt("SLEVEL", 4);
        }
        else
        {
            ToastManager.Show("Something isn't right...", null);
        }
    }
}
