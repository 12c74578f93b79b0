/*
 * Unity property attribute that carries the list of values passed to it, which may be of any type.
 */
using UnityEngine;

namespace MaterialUI
{
    public class PopupAttribute : PropertyAttribute
    {
        public object[] list;

        public PopupAttribute(params object[] list)
        {
            this.list = list;
        }
    }
}
