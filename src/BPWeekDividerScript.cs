using TMPro;
using UnityEngine;

/// <summary>
/// The section title above its challenges in the remaining-challenges list.
/// </summary>
public class BPWeekDividerScript : MonoBehaviour
{
    public TextMeshProUGUI title;

    public void init(BPSection section)
    {
        title.SetText(section.name);
    }
}
