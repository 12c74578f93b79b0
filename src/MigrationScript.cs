/*
 * Moves saved collection data in PlayerPrefs from older key layouts to newer ones. Each step runs
 * only while its own flag key reads 0, and sets that flag to 1 when it finishes, so it runs once
 * per install. migrate runs the steps in a fixed order: the per-hero rekey, then a one-time
 * notice, then a weapon rename, then the remap of renamed subclasses. The first and third steps
 * receive the hero list, and the first and third build keys from it, so the list must already be
 * filled when migrate is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class MigrationScript : MonoBehaviour
{
    /// <summary>
    /// Flag key names; a stored value of 1 under one of these means that step has already run.
    /// </summary>
    private string PK_MIG_1 = "PK_MIG_1";
    private string PK_INFO_1 = "PK_INFO_1";

    private string PK_MIG_2 = "PK_MIG_2_V2";
    private string PK_MIG_3 = "PK_MIG_3";
    /// <summary>
    /// Each check reads its flag fresh, so a step whose flag is already 1 is skipped while later
    /// steps still run.
    /// </summary>
    public void migrate(List<HeroClass> heroes)
    {
        if (PlayerPrefs.GetInt(PK_MIG_1, 0) == 0)
        {
            migration1(heroes);
        }

        if (PlayerPrefs.GetInt(PK_INFO_1, 0) == 0)
        {
            // Installs with fewer than two recorded launches never see the notice and just get the
            // flag set. For example, an install whose launch counter reads 1 is marked as informed
            // at once.
            if(PlayerPrefs.GetInt("RATE_LAUNCHES", 0) < 2)
            {
                PlayerPrefs.SetInt(PK_INFO_1, 1);
            }
            else
            {
                string title = "Major Changes Made";
                string content = "Hi, thanks for using the App!" +
                    "\nThere are some major changes in this new version, to avoid confusion consider reading this message." + 
                    "\nNow that all the weapons are in the App thus making the Collection Book part of the App complete, we decided to move some things." +
                    "\n<font=\"Burbank Big Regular Black SDF\">Collection Book:</font> All the spread out My Heroes/Traps etc pages have been consolidated into a new page which now contains access to all the collection book related info." +
                    "\n<font=\"Burbank Big Regular Black SDF\">PvE/PvP:</font> The App menu is now split into PvE and PvP, tap the large title to swap between them, the App will show the latest menu you used when you start it the next time." + 
                    "\n<font=\"Burbank Big Regular Black SDF\">Menu:</font> The main menu has been redone to make it less cluttered and by introducing icons it should be easier to find what you are looking for and generally more pleasant to look at." +
                    "\n<font=\"Burbank Big Regular Black SDF\">Memory:</font> Less of the App is loaded on start-up and content is instead generated on demand when you tap a button for the first time. This means a slight delay when you first use something but less memory usage and faster start up if you just open the App to check something minor, like the daily llama." +
                     "\n\nThanks once again and don't hesitate to provide more Feedback, cheers!";

                // Needs an ImportantDialogScript somewhere in the scene. The flag is set right
                // after showing, so the notice appears at most once.
                FindObjectOfType<ImportantDialogScript>().showDialog(title, content);
                PlayerPrefs.SetInt(PK_INFO_1, 1);
            }
        }
        if (PlayerPrefs.GetInt(PK_MIG_2, 0) == 0)
        {
            migration2();
        }
        if (PlayerPrefs.GetInt(PK_MIG_3, 0) == 0)
        {
            migration3(heroes);
        }
    }

    /// <summary>
    /// Copies owned/booked marks from the old name-hero keys of a fixed set of renamed subclasses
    /// onto the keys the subclass itself builds. Only the listed name/hero pairs are touched, and
    /// each pair is distinct, so at most one branch matches a subclass.
    /// </summary>
    private void migration3(List<HeroClass> heroes)
    {
        int entries = 0;
        foreach(HeroClass c in heroes)
        {
            for (int i = 0; i < c.subClasses.Count; i++)
            {
                HeroSubClass subClass = c.subClasses[i];
                bool update = false;
                string oldName = string.Empty;
                string oldHero = string.Empty;
                // The old key is built from oldName and oldHero, which need not equal the current
                // hero. For example, Scorpion's Deadly Blade reads keys under Poisoner-Venom.
                if (subClass.name.Equals("Deadly Blade") && subClass.heroName.Equals("Scorpion")) //Remap!
                {
                    update = true;
                    oldName = "Poisoner";
                    oldHero = "Venom";
                }

                if (subClass.name.Equals("Deadly Blade") && subClass.heroName.Equals("Crash"))
                {
                    update = true;
                    oldName = "Poisoner";
                    oldHero = "Crash";
                }

                if (subClass.name.Equals("Sergeant") && subClass.heroName.Equals("Jonesy"))
                {
                    update = true;
                    oldName = "Warlord";
                    oldHero = "Jonesy";
                }

                if (subClass.name.Equals("Sentinel") && subClass.heroName.Equals("Hype"))
                {
                    update = true;
                    oldName = "Plasma Sentinel";
                    oldHero = "Hype";
                }

                if (subClass.name.Equals("Plasma Specialist") && subClass.heroName.Equals("Izza"))
                {
                    update = true;
                    oldName = "Plasma Shielder";
                    oldHero = "Izza";
                }

                if (subClass.name.Equals("Plasma Specialist") && subClass.heroName.Equals("Penny"))
                {
                    update = true;
                    oldName = "Plasma Shielder";
                    oldHero = "Penny";
                }

                if (subClass.name.Equals("Guardian") && subClass.heroName.Equals("Bull"))
                {
                    update = true;
                    oldName = "Kinetic Guardian";
                    oldHero = "Bull";
                }

                // Only writes 1s to the new keys. The old keys are left in place, and a new key
                // that is already 1 stays 1.
                if(update)
                {
                    foreach (int rarity in subClass.rarities)
                    {
                        // Old key format is oldName-oldHero_R-rarity_OWNED, for example
                        // Poisoner-Crash_R-4_OWNED for rarity 4.
                        int ownedOld = PlayerPrefs.GetInt(oldName + "-" + oldHero + "_R-" + rarity + "_OWNED", 0);
                        int bookedOld = PlayerPrefs.GetInt(oldName + "-" + oldHero + "_R-" + rarity + "_BOOKED", 0);

                        if(ownedOld == 1)
                        {
                            PlayerPrefs.SetInt(subClass.getOwnedKey(rarity), 1);
                            entries++;
                        }

                        if (bookedOld == 1)
                        {
                            PlayerPrefs.SetInt(subClass.getBookedKey(rarity), 1);
                            entries++;
                        }
                    }
                }
            }
        }

        // The count is only logged. Unlike migration1, no dialog is shown.
        print("Migrated Entries: " + entries);
        PlayerPrefs.SetInt(PK_MIG_3, 1);
    }

    /// <summary>
    /// Writes the Semi-Auto Pistol owned/booked values into the Semi-Auto Handgun keys. The Handgun
    /// keys are overwritten even when the Pistol value is 0.
    /// </summary>
    private void migration2()
    {
        //Semi-Auto Handgun Rename
        string handgunOwnedKey = "WEAPON_Semi-Auto Handgun_OWNED";
        string pistolOwnedKey = "WEAPON_Semi-Auto Pistol_OWNED";
        string handgunBookedKey = "WEAPON_Semi-Auto Handgun_BOOKED";
        string pistolBookedKey = "WEAPON_Semi-Auto Pistol_BOOKED";
        PlayerPrefs.SetInt(handgunOwnedKey, PlayerPrefs.GetInt(pistolOwnedKey, 0));
        PlayerPrefs.SetInt(handgunBookedKey, PlayerPrefs.GetInt(pistolBookedKey, 0));
        PlayerPrefs.SetInt(PK_MIG_2, 1);
    }

    /// <summary>
    /// Moves owned/booked marks from keys holding only the subclass name to keys holding name and
    /// hero. This lets several heroes share one class name.
    /// </summary>
    private void migration1(List<HeroClass> heroes)
    {
        int entries = 0;
        foreach (HeroClass c in heroes)
        {
            for (int i = 0; i < c.subClasses.Count; i++)
            {
                HeroSubClass subClass = c.subClasses[i];

                // Subclasses with a non-empty specialSource keep their old keys and are never
                // migrated here.
                if(subClass.specialSource != null && subClass.specialSource.Length > 0)
                {
                    continue;
                }

                foreach(int rarity in subClass.rarities)
                {
                    // Old format is name_R-rarity_OWNED. For a subclass named N of hero H at
                    // rarity 2, N_R-2_OWNED becomes N-H_R-2_OWNED.
                    int ownedOld = PlayerPrefs.GetInt(subClass.name + "_R-" + rarity + "_OWNED", 0);
                    int bookedOld = PlayerPrefs.GetInt(subClass.name + "_R-" + rarity + "_BOOKED", 0);

                    if(ownedOld == 1)
                    {
                        PlayerPrefs.SetInt(subClass.name + "-" + subClass.heroName + "_R-" + rarity + "_OWNED", 1);
                        // Clearing the old key after copying means a shared old entry moves only
                        // to the first subclass with that name met in list order. A later subclass
                        // with the same name then reads 0.
                        PlayerPrefs.SetInt(subClass.name + "_R-" + rarity + "_OWNED", 0);
                        entries++;
                    }

                    if(bookedOld == 1)
                    {
                        PlayerPrefs.SetInt(subClass.name + "-" + subClass.heroName + "_R-" + rarity + "_BOOKED", 1);
                        PlayerPrefs.SetInt(subClass.name + "_R-" + rarity + "_BOOKED", 0);
                        entries++;
                    }
                }
            }
        }

        print("Migrated Entries: " + entries);

        // The dialog only appears if something was actually moved. The flag below is set either
        // way.
        if (entries > 0)
        {
            string title = "Data Migrated";
            string content = "Hi, since some Heroes (Founder's Heroes and Survive the Storm Heroes) are re-skins of existing Hero Classes" +
                " some of the App data needed to be migrated to allow you to mark these Heroes as Owned/Booked.\n";

            content += "The App has migrated " + entries + " owned/booked entries and the My Heroes section now displays the Heroes" +
                " with Class and Name since the Class itself is no longer unique. Everything should be fine but you can always have a quick" +
                " look to see that your data was correctly migrated.";

            FindObjectOfType<ImportantDialogScript>().showDialog(title, content);
        }

        PlayerPrefs.SetInt(PK_MIG_1, 1);
    }
}
