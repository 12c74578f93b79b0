// Stand-in for the MaterialUI plugin parts the scripts call: ToastManager prints the toast,
// TabView remembers its page, VectorImage is a coloured icon. The MaterialUI files held in src/
// (IconDecoder, Utils, the attributes) are the app's copies and are not defined here.
using UnityEngine;
using UnityEngine.UI;

namespace MaterialUI
{
    public static class ToastManager
    {
        public static void Show(string content) => Show(content, 2f);
        public static void Show(string content, float duration) => Runtime.Show("Toast: " + content);
        public static void Show(string content, Transform canvasHierarchy) => Show(content, 2f);
    }

    public class TabView : Behaviour
    {
        public int currentPage;
        public void SetPage(int index) => currentPage = index;
    }

    public class VectorImage : Graphic { }
}
