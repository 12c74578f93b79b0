/*
 * Picks a random location name from a fixed list and reveals it in a text field that starts
 * hidden. randomAndShow can be called repeatedly: the same Random instance is reused, the text is
 * reset to zero visible characters, the holder is activated if needed, and the TeleType reveal is
 * restarted.
 */
using TMPro;
using TMPro.Examples;
using UnityEngine;

public class RandomLocationScript : MonoBehaviour
{
    public GameObject locHolder;
	public TextMeshProUGUI location;
	public TeleType teletype;
    /// <summary>
    /// Created on first use and kept, so repeated picks come from one sequence.
    /// </summary>
    private System.Random r;

    private string[] locations = new string[] {
        "Junk Junction", "Haunted Hills", "Pleasant Park", "Lazy Links", "Loot Lake", "Snobby Shores", "Tilted Towers", "Greasy Grove",
        "Shifty Shafts", "Flush Factory", "Lucky Landing", "Fatal Fields", "Salty Springs", "Dusty Divot",
        "Paradise Palms", "Retail Row", "Lonely Lodge", "Tomato Town", "Wailing Woods", "Risky Reels",
    };

    private void Start()
    {
        locHolder.SetActive(false);
    }

    public void randomAndShow()
    {
        //Init random if we don't have it already
        if (r == null)
        {
            r = new System.Random();
        }

        //Select a random location
        string loc = locations[r.Next(locations.Length)];

        //Update RTE text
        location.maxVisibleCharacters = 0;
        // maxVisibleCharacters was set to 0 first, so the new name stays hidden until the reveal
        // runs.
        location.SetText(loc);

        //Toggle visibility on self if invisible
        if(!locHolder.activeSelf)
        {
            locHolder.SetActive(true);
        }
        teletype.StartReveal();
    }
}
