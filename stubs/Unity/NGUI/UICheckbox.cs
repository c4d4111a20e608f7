// Stand-in for NGUI's UICheckbox: a toggle whose siblings (the UICheckboxes under the same parent)
// form a radio group. As in NGUI, Start sets the state from `startsChecked` and calls onStateChange,
// and a checked radio item cannot be unchecked through isChecked (only by checking another).
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
    public delegate void OnStateChange(bool state);

    public bool startsChecked = true;   // NGUI's default
    public OnStateChange onStateChange;

    bool mChecked = true;
    bool mStarted;

    public bool isChecked
    {
        get { return mChecked; }
        set { if (value || !mStarted || !IsInRadioGroup()) Set(value); }
    }

    void Start()
    {
        mChecked = !startsChecked;
        mStarted = true;
        Set(startsChecked);
    }

    /// <summary>The NGUI click message: toggles.</summary>
    void OnClick()
    {
        if (enabled) isChecked = !isChecked;
    }

    bool IsInRadioGroup()
    {
        Transform parent = transform.parent;
        if (parent == null) return false;
        foreach (Transform t in parent)
        {
            UICheckbox cb = t.GetComponent<UICheckbox>();
            if (cb != null && cb != this) return true;
        }
        return false;
    }

    void Set(bool state)
    {
        if (!mStarted)
        {
            mChecked = state;
            startsChecked = state;
            return;
        }
        if (mChecked == state) return;
        // Others are unchecked (and told so) before this one is checked and told.
        if (state && transform.parent != null)
        {
            foreach (Transform t in transform.parent)
            {
                UICheckbox cb = t.GetComponent<UICheckbox>();
                if (cb != null && cb != this && cb.mChecked) cb.Set(false);
            }
        }
        mChecked = state;
        if (onStateChange != null) onStateChange(state);
    }
}
