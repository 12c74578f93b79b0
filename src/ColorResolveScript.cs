using UnityEngine;

/// <summary>
/// Maps rarities to colours and names. Index 0 to 5 is Common, Uncommon, Rare, Epic, Legendary,
/// Mythic; the names are capitalised and matched ignoring case.
/// </summary>
public class ColorResolveScript
{
    private static string[] rarityNames = { "Common", "Uncommon", "Rare", "Epic", "Legendary", "Mythic" };
    private static string[] rarityColors = { "#9D9D9DFF", "#5DB02EFF", "#3C8BDFFF", "#A149E0FF", "#E08A2FFF", "#F1CD38FF" };

    /// <summary>
    /// An index outside 0 to 5 gives white.
    /// </summary>
    public static Color getColorForRarity(int rarity)
    {
        Color color = Color.white;
        if (rarity >= 0 && rarity < rarityColors.Length)
        {
            ColorUtility.TryParseHtmlString(rarityColors[rarity], out color);
        }
        return color;
    }

    public static Color getColorForRarity(string rarity)
    {
        return getColorForRarity(getIntForRarity(rarity));
    }

    /// <summary>
    /// Returns -1 for a name that is not a rarity.
    /// </summary>
    public static int getIntForRarity(string rarity)
    {
        for (int i = 0; i < rarityNames.Length; i++)
        {
            if (rarityNames[i].Equals(rarity, System.StringComparison.OrdinalIgnoreCase))
            {
                return i;
            }
        }
        return -1;
    }

    public static string getRarityForRarityInt(int rarity)
    {
        return rarityNames[rarity];
    }
}
