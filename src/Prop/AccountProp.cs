using UnityEngine;

/// <summary>
/// The signed-in account (App.Prop.Account): its name from the platform's sign-in and the local
/// settings kept in PlayerPrefs.
/// </summary>
public class AccountProp
{
    public const string SOUND_OPEN_KEY = "sound_open";

    private bool _soundLoaded;
    private bool _soundOpen;

    /// <summary>The account name the platform signed in with.</summary>
    public string Name
    {
        get { return App.PlatMgr.platFunc.AccountName; }
    }

    /// <summary>Whether sound is on; read from PlayerPrefs "sound_open" (default on).</summary>
    public bool SoundOpen
    {
        get
        {
            if (!_soundLoaded)
            {
                _soundOpen = PlayerPrefs.GetInt(SOUND_OPEN_KEY, 1) != 0;
                _soundLoaded = true;
            }
            return _soundOpen;
        }
        set
        {
            _soundOpen = value;
            _soundLoaded = true;
        }
    }

    /// <summary>Writes the settings to PlayerPrefs.</summary>
    public void SaveSetting()
    {
        PlayerPrefs.SetInt(SOUND_OPEN_KEY, SoundOpen ? 1 : 0);
        PlayerPrefs.Save();
    }
}
