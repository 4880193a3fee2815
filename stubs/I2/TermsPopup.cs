// Stand-in for I2 Localization's TermsPopup attribute (a Unity plug-in, not available here): in
// the editor it shows a field as a list of terms; outside the editor it only marks the field.
using System;
using UnityEngine;

namespace I2.Loc
{
    [AttributeUsage(AttributeTargets.Field)]
    public class TermsPopup : PropertyAttribute
    {
        public TermsPopup(string filter = "")
        {
            Filter = filter;
        }

        public string Filter { get; private set; }
    }
}
