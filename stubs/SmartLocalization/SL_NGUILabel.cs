// Stand-in for SmartLocalization's NGUI label: shows the text of its key on the UILabel beside it.
using UnityEngine;
using SmartLocalization;

public class SL_NGUILabel : MonoBehaviour
{
    public string localizedKey = "";

    void Start() { Notify(); }

    public void Notify()
    {
        UILabel label = GetComponent<UILabel>();
        if (label != null) label.text = LanguageManager.Instance.GetTextValue(localizedKey) ?? "";
    }
}
