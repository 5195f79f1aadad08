/*
 * Fills the attached UIPopupList with Localization.knownLanguages, selects Localization.language,
 * and writes each later list change back to Localization.language.
 */
using UnityEngine;

/// <summary>
/// Localization language selection handler sample.
/// </summary>
[RequireComponent(typeof(UIPopupList))]
[AddComponentMenu("NGUI/Interaction/Language Selection")]
public class LanguageSelection : MonoBehaviour
{
    private UIPopupList mList;
    private bool mStarted = false;

    private void Awake()
    {
        mList = GetComponent<UIPopupList>();
    }
    private void Start()
    {
        // Set before Refresh so that OnEnable, which Unity runs before Start on first activation,
        // refreshes only on later re-enables.
        mStarted = true;
        Refresh();
        EventDelegate.Add(mList.onChange, delegate
        {
            Localization.language = UIPopupList.current.value;
        });
    }

    private void OnEnable()
    {
        if (mStarted)
        {
            Refresh();
        }
    }
    public void Refresh()
    {
        if (mList != null && Localization.knownLanguages != null)
        {
            // Clearing first keeps repeated refreshes from duplicating entries.
            mList.Clear();
            for (var i = 0; i < Localization.knownLanguages.Length; i++)
            {
                mList.items.Add(Localization.knownLanguages[i]);
            }
            mList.value = Localization.language;
        }
    }
    private void OnLocalize()
    {
        Refresh();
    }
}
