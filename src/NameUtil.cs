using UnityEngine;

class NameUtil
{
   /// <summary>
   /// Removes apostrophes, turns spaces into underscores and lower-cases the result. "Rock 'n Roll"
   /// becomes "rock_n_roll". Different inputs can map to the same name.
   /// </summary>
   internal static string MakeSafeName(string name)
    {
        while (name.Contains("'")) //Make sure we don't have ' in a name... This breaks clicks on RTEs with it
        {
            name = name.Replace("'", string.Empty);
        }
        while (name.Contains(" ")) //Make sure we don't have spaces, this also breaks everything
        {
            name = name.Replace(" ", "_");
        }
        return name.ToLower(); //Return lower case name AND no spaces AND no '
    }
}
