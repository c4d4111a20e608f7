using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

/// <summary>
/// The hints the server reported (App.HintManager): the login's "hints" list of HintType names.
/// </summary>
public class HintManager
{
    private readonly HashSet<HintType> _hints = new HashSet<HintType>();

    public bool ContainsThisTypeHint(HintType type)
    {
        return _hints.Contains(type);
    }

    /// <summary>Replaces the hints with a JSON array of names; unknown names are logged and skipped.</summary>
    public void Load(JToken hints)
    {
        _hints.Clear();
        JArray arr = hints as JArray;
        if (arr == null)
        {
            return;
        }
        foreach (JToken t in arr)
        {
            HintType type;
            string name = (string)t;
            if (name != null && Enum.TryParse(name, false, out type) && Enum.IsDefined(typeof(HintType), type))
            {
                _hints.Add(type);
            }
            else
            {
                Logger.LogError("unknown hint type: " + t);
            }
        }
    }
}
