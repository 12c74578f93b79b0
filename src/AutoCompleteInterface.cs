/// <summary>
/// Told which suggestion was picked; ac_id is the id given to AutoCompleteScript.SetItems, so one
/// listener can tell several search fields apart.
/// </summary>
public interface AutoCompleteInterface
{
    void ItemSelected(string item, string ac_id);
}
