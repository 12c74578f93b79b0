/*
 * Serializable hero data: a HeroClass groups subclasses, perks, support bonuses and tactical
 * bonuses, while HeroSubClass also builds per-rarity storage keys and a rich-text display name.
 */
using System.Collections.Generic;

[System.Serializable]
public class HeroClass
{
    public string name;
    public string desc;
    public List<HeroSubClass> subClasses;
    public List<HeroPerk> perks;
    public List<HeroSupportBonus> supports;
    public List<HeroTacticalBonus> tacticals;
}

[System.Serializable]
public class HeroPerk
{
    public string perkName;
    public string perkImg;
    public string perkDesc;
    public bool isAbility;
}

[System.Serializable]
public class HeroPerkInfo
{
    public string name;
    public string req;
    public HeroPerk resolved;
}

[System.Serializable]
public class HeroSubClass
{
    public string name;
    public string heroName;
    public string img;
    public string desc;
    public List<HeroPerkInfo> subPerks;
    public int[] rarities;
    public HeroSupportBonus supportBonus;
    public HeroTacticalBonus tacticalBonus;
    public string specialSource;
    public string specialName;
    public bool unique;
    public string keyAddition;

    /// <summary>
    /// Example: name "A", heroName "B", rarity 2 and keyAddition "" give "A-B_R-2_OWNED"; a
    /// non-empty keyAddition is inserted after the rarity number.
    /// </summary>
    public string getOwnedKey(int rarity)
    {
        return this.name + "-" + this.heroName + "_R-" + rarity + this.keyAddition + "_OWNED";
    }

    public string getBookedKey(int rarity)
    {
        return this.name + "-" + this.heroName + "_R-" + rarity + this.keyAddition + "_BOOKED";
    }

    /// <summary>
    /// Three cases, with the name highlighted by a color tag. For name "X": specialName "Super X"
    /// gives "Super " plus the highlighted X; specialName "Y" gives the highlighted "(X)" followed
    /// by " Y"; an empty specialName gives the highlighted X followed by heroName. specialName must
    /// not be null, since its Length is read.
    /// </summary>
    public string GetPresentingName()
    {
        //Is it unique?*
        if(specialName.Length > 0)
        {
            //If it contains base name, replace base name part with superlative
            if(specialName.Contains(name))
            {
                return specialName.Replace(name, "<color=#FCFF02FF>" + name + "</color>");
            } else
            {
                return "<color=#FCFF02FF>(" + name + ")</color> " + specialName;
            }
        } else //Base access
        {
            return "<color=#FCFF02FF>" + name + "</color> " + heroName;
        }
    }
}

[System.Serializable]
public class HeroSupportBonus
{
    public string name;
    public string desc;
    public string img;
}

[System.Serializable]
public class HeroTacticalBonus
{
    public string name;
    public string desc;
    public string heroReq;
    public string linkedAbility;
    public string img;
}
