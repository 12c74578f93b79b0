/*
 * Draws a 26 by 26 grid over the map, with lettered column labels and numbered row labels, and
 * keeps those labels on screen as the map is panned and zoomed. Start builds every divider and
 * label once. Update reads this object's position and scale, and when they change it moves the top
 * label strip vertically and the side strip horizontally so both stay inside the map. When zoomed
 * past 2x it halves the size of the labels and the markers under MapPOIs, and restores them below
 * 2x.
 */
using UnityEngine;
using TMPro;

public class MapGridScript : MonoBehaviour
{

    public GameObject mapDividerPrefab;
    public GameObject mapCoordLabel;
    public GameObject MapPOIs;
    public GameObject CoordsSide;
    public GameObject CoordsTop;
    public GameObject Dividers;

    float lastX;
    float lastY;
    float lastScale;
    /// <summary>
    /// Column letters, picked by column index.
    /// </summary>
    string alfas = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";


    // Use this for initialization
    void Start () {
		// Example: with spacing 77, the first vertical divider sits at -1024+77 = -947 and the
		// last at -1024+77*26 = 978. Label A sits at -970, between the edge at -1024 and the first
		// divider.
		int dividerSpacing = 77;

		int horizontalSideStart = -1024;
		int horizontalTopStart = -970;
		for (int x = 0; x < 26; x++)
        {
			GameObject dividerObj = Instantiate(mapDividerPrefab);
			dividerObj.transform.SetParent(Dividers.transform, false);
			dividerObj.transform.localPosition = new Vector3((horizontalSideStart + dividerSpacing * (x + 1)), 0, 0);

			GameObject coordObj = Instantiate(mapCoordLabel);
			coordObj.GetComponentInChildren<TextMeshProUGUI>().SetText(alfas[x] + "");
			coordObj.transform.SetParent(CoordsTop.transform, false);
			coordObj.transform.localPosition = new Vector3((horizontalTopStart + dividerSpacing * x), 0, 0);

		}

		// Rows count down from the top edge: the first horizontal divider is at 1024-77 = 947, and
		// label "1" is at 970.
		horizontalSideStart = 1024;
		horizontalTopStart = 970;
		for (int y = 0; y < 26; y++)
		{
			GameObject dividerObj = Instantiate(mapDividerPrefab);
			dividerObj.transform.SetParent(Dividers.transform, false);
			// Horizontal dividers reuse the vertical prefab turned 90 degrees and count down from
			// the top edge at +1024.
			dividerObj.transform.localRotation = Quaternion.Euler(0, 0, 90);
			dividerObj.transform.localPosition = new Vector3(0, (horizontalSideStart - dividerSpacing * (y + 1)), 0);


			GameObject coordObj = Instantiate(mapCoordLabel);
			coordObj.GetComponentInChildren<TextMeshProUGUI>().SetText((y + 1) + "");
			coordObj.transform.SetParent(CoordsSide.transform, false);
			coordObj.transform.localPosition = new Vector3(0, (horizontalTopStart - dividerSpacing * y), 0);

		}
	}
	
	// Update is called once per frame
	void Update ()
    {
        // This object's own local transform is the panned and zoomed map; the 25 offset and the
        // negated y set where the label strips are placed.
        Vector3 localPos = transform.localPosition;
        float scale = transform.localScale.x;
        float posX = localPos.x - 25;
        float posY = -localPos.y - 25;

        // Recomputes only when position or scale has moved by more than 0.1. The last values start
        // at 0, so the first frame with a nonzero scale always passes.
        if (Mathf.Abs(lastX - posX) > 0.1 || Mathf.Abs(lastY - posY) > 0.1 || Mathf.Abs(lastScale - scale) > 0.1) {
            lastX = posX;
            lastY = posY;
            lastScale = scale;

            // Dividing by scale and subtracting 1024 converts to the map's unscaled, centre-origin
            // space. Example: x -500 at scale 2 gives (-525/2)-1024 = -1286.5, clamped as 1286.5,
            // then plus 4 gives 1290.5.
            posX = posX / scale;
            posY = posY / scale;

            posX = posX - 1024;
            posY = posY - 1024;

            // The clamps keep both strips inside the map's bounds.
            posX = Mathf.Clamp(-posX, 12, 2000);
            posY = Mathf.Clamp(posY, -2000, -12);

            if(scale > 1)
            {
                posX += scale * 2;
                posY -= scale * 2;
            }

            // A scale of exactly 2 matches neither branch, so the labels keep their current size.
            if(scale > 2)
            {
                downSizeCoords();
            } else if(scale < 2)
            {
                upSizeCoords();
            }
            

            // The top strip only moves vertically and the side strip only horizontally.
            CoordsTop.transform.localPosition = new Vector3(1024, posY, 0);
            CoordsSide.transform.localPosition = new Vector3(posX, -1024, 0);
        }

	}

    void upSizeCoords()
    {
        // Only the first top label is checked to skip work when the size is already set. Both
        // strips must hold the 26 labels that Start created.
        if (CoordsTop.transform.GetChild(0).transform.localScale.x == 1.0f)
            return;
        for (int x = 0; x < 26; x++)
        {
            CoordsTop.transform.GetChild(x).transform.localScale = new Vector3(1, 1, 1);
            CoordsSide.transform.GetChild(x).transform.localScale = new Vector3(1, 1, 1);
        }

        // Markers are resized along with the labels so they stay readable when zoomed.
        for (int i = 0; i < MapPOIs.transform.childCount; i++)
        {
            MapPOIs.transform.GetChild(i).transform.localScale = new Vector3(1, 1, 1);
        }
    }

    void downSizeCoords()
    {
        if (CoordsTop.transform.GetChild(0).transform.localScale.x == 0.5f)
            return;
        for (int x = 0; x < 26; x++)
        {
            CoordsTop.transform.GetChild(x).transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            CoordsSide.transform.GetChild(x).transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        }

        for (int i = 0; i < MapPOIs.transform.childCount; i++)
        {
            MapPOIs.transform.GetChild(i).transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        }
    }
}
