/*
 * Serializable game event with a name, a source, an optional collection-book name, and its heroes
 * and weapons.
 */
using System.Collections.Generic;

[System.Serializable]
public class GameEventHolder
{
    public string name;
    public string source;
    public string cb_name;
    public List<HeroSubClass> heroes;
    public List<BaseWeapon> weapons;
    public string imgName;

    public GameEventHolder(string name, string source, string cb_name)
    {
        this.name = name;
        this.source = source;
        this.cb_name = cb_name;

        // Both lists start empty, so callers can add to them without a null check.
        this.heroes = new List<HeroSubClass>();
        this.weapons = new List<BaseWeapon>();
    }

    public bool hasCB()
    {
        // True only for a non-null, non-empty cb_name; CBSummaryScript uses it to pick the events
        // that get a row.
        return this.cb_name != null && this.cb_name.Length > 0;
    }
}
