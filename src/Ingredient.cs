/// <summary>
/// Serializable crafting ingredient: a name and the quantity needed.
/// </summary>
[System.Serializable]
public class Ingredient
{
    public string name;
    public int quantity;
}
