// Stand-in for I2 Localization's Localize component (a Unity plug-in, not available here): holds
// a term and, when enabled, when the term is set and when the language changes, puts the term's
// translation into the Text or TextMeshPro text on the same object.
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        [SerializeField] private string mTerm = string.Empty;

        public string Term
        {
            get { return mTerm; }
            set { SetTerm(value); }
        }

        public void SetTerm(string primary)
        {
            if (!string.IsNullOrEmpty(primary)) mTerm = primary;
            OnLocalize(true);
        }

        private void OnEnable()
        {
            OnLocalize();
        }

        public void OnLocalize(bool Force = false)
        {
            if (!Force && !isActiveAndEnabled) return;
            var translation = LocalizationManager.GetTermTranslation(mTerm);
            if (translation == null) return;
            var text = GetComponent<Text>();
            if (text != null) text.text = translation;
            var tmp = GetComponent<TMP_Text>();
            if (tmp != null) tmp.text = translation;
        }
    }
}
