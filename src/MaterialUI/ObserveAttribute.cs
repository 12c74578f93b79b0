/*
 * Unity property attribute that carries the callback method names passed to it as arguments.
 */
using UnityEngine;

namespace MaterialUI
{
    public class ObserveAttribute : PropertyAttribute
    {
        public string[] callbackNames;

        public ObserveAttribute(params string[] callbackNames)
        {
            this.callbackNames = callbackNames;
        }
    }
}
