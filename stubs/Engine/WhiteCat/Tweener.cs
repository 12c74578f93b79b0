// Stand-in for WhiteCat.Tween's Tweener. In this app a panel's tween opens it when closed and
// closes it when open, so enabling it flips the panel between shown and hidden (and its
// CanvasGroup's alpha between 1 and 0), and on the next frame it disables itself as a finished
// tween does; enabling it again while it still plays changes nothing.
using UnityEngine;

namespace WhiteCat.Tween
{
    public class Tweener : MonoBehaviour
    {
        public bool shown;

        public Tweener() { enabledFlag = false; }

        void OnEnable()
        {
            shown = !shown;
            var group = GetComponent<CanvasGroup>();
            if (group != null) group.alpha = shown ? 1f : 0f;
        }

        void Update() => enabled = false;
    }
}
