using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Heroes
/// </summary>
[System.Serializable]
public class HeroConfig	
{
/// <summary>
/// hero id (two copies of one hero share it)
/// </summary>	
public int id;
/// <summary>
/// battle row: 1 front, 2 middle, 3 back
/// </summary>	
public int rowType;
/// <summary>
/// false male, true female
/// </summary>	
public bool gender;
/// <summary>
/// hero name
/// </summary>	
public string name;
	//
	// end of auto generated fields
	//
	//按id索引配置项字典
	public static Dictionary<int, HeroConfig> dic = new Dictionary<int, HeroConfig>();

	//配置项列表
	public static List<HeroConfig> arr = new List<HeroConfig>();
	/// <summary>
	/// Empties both tables, then asks ConfFact for the file. Rows are stored only when OnLoaded
	/// runs.
	/// </summary>
	public static void Load()
	{
		dic.Clear();
		arr.Clear();
        ConfFact.ReqConf("HeroConfig.dk", OnLoaded);
	}

	/// <summary>
	/// Adds every arr entry to dic. Dictionary.Add throws on an id already present, which is the
	/// case right after OnLoaded.
	/// </summary>
	public static void PostInitDic()
	{ 		
		foreach (HeroConfig c in arr)
		{
			dic.Add(c.id, c);
		}
	}

    /// <summary>
    /// Parses one hero per line.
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

                // A column past the table's 4 columns, starting with "1", marks the row disabled.
                if (dataArray.Length > 4 && dataArray[4].StartsWith("1"))
                    continue;

                for (int iter = 0; iter < dataArray.Length; ++iter)
                {
                    dataArray[iter] = dataArray[iter].Replace("\\u2c", ",");
                }

                HeroConfig param = new HeroConfig();

                param.id = System.Convert.ToInt32(dataArray[0] == string.Empty ? "0" : dataArray[0].Trim());
                param.rowType = System.Convert.ToInt32(dataArray[1] == string.Empty ? "0" : dataArray[1].Trim());
                param.gender = (dataArray[2] == string.Empty ? "0" : dataArray[2].Trim()) == "1";
                param.name = dataArray[3];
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
