using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Player level table
/// </summary>
[System.Serializable]
public class LevelConfig	
{
/// <summary>
/// player level
/// </summary>	
public int id;
/// <summary>
/// exp needed from this level to the next (0 at the last level)
/// </summary>	
public int exp;
/// <summary>
/// highest hero level at this player level
/// </summary>	
public int maxHeroLv;
/// <summary>
/// vigor cap at this player level
/// </summary>	
public int maxVigor;
/// <summary>
/// names of the hall functions that unlock at this level (TextConfig texts)
/// </summary>	
public string[] activeFuncs;
	//
	// end of auto generated fields
	//
	//按id索引配置项字典
	public static Dictionary<int, LevelConfig> dic = new Dictionary<int, LevelConfig>();

	//配置项列表
	public static List<LevelConfig> arr = new List<LevelConfig>();
	/// <summary>
	/// Empties both tables, then asks ConfFact for the file. Rows are stored only when OnLoaded
	/// runs.
	/// </summary>
	public static void Load()
	{
		dic.Clear();
		arr.Clear();
        ConfFact.ReqConf("LevelConfig.dk", OnLoaded);
	}

	/// <summary>
	/// Adds every arr entry to dic. Dictionary.Add throws on an id already present, which is the
	/// case right after OnLoaded.
	/// </summary>
	public static void PostInitDic()
	{ 		
		foreach (LevelConfig c in arr)
		{
			dic.Add(c.id, c);
		}
	}

    /// <summary>
    /// Parses one player level per line. The last column is activeFuncs, a list of names joined by
    /// \u2c; an empty list gives an empty array.
    /// </summary>
    static void OnLoaded(string text)
    {
        try
        {
            string conText = null;
            string[] dataArray, splitArray;

            string[] lines = text.Split('\n');
            for (int i = 0; i < lines.Length; ++i)
            {
                conText = lines[i];
                if (conText.Length <= 0)
                {
                    continue;
                }

                dataArray = DesUtil.Decrypt(conText).Split(',');

                // A column past the table's 5 columns, starting with "1", marks the row disabled.
                if (dataArray.Length > 5 && dataArray[5].StartsWith("1"))
                    continue;

                for (int iter = 0; iter < dataArray.Length; ++iter)
                {
                    dataArray[iter] = dataArray[iter].Replace("\\u2c", ",");
                }

                LevelConfig param = new LevelConfig();

                param.id = System.Convert.ToInt32(dataArray[0] == string.Empty ? "0" : dataArray[0].Trim());
                param.exp = System.Convert.ToInt32(dataArray[1] == string.Empty ? "0" : dataArray[1].Trim());
                param.maxHeroLv = System.Convert.ToInt32(dataArray[2] == string.Empty ? "0" : dataArray[2].Trim());
                param.maxVigor = System.Convert.ToInt32(dataArray[3] == string.Empty ? "0" : dataArray[3].Trim());
                if(dataArray[4] == string.Empty)
                	splitArray = new string[0];
                else
                	splitArray = dataArray[4].Split(',');
                param.activeFuncs = new string[splitArray.Length];
                for (int iter = 0; iter < splitArray.Length; ++iter)
                {
                	if(splitArray[iter] == string.Empty)
                    	continue;
                    param.activeFuncs[iter] = splitArray[iter];
                }
                // A duplicate id throws here and aborts the remaining rows.
                dic.Add(param.id, param);
                arr.Add(param);
            }

            ConfFact.OnConfLoaded();
        }
        catch (System.Exception e)
        {
            Logger.LogException(e);
        }
    }

}
