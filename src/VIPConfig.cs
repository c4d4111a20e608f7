using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// VIP levels
/// </summary>
[System.Serializable]
public class VIPConfig	
{
/// <summary>
/// VIP level
/// </summary>	
public int id;
/// <summary>
/// VIP exp needed to reach this level
/// </summary>	
public int expRequired;
/// <summary>
/// privileges text; a literal \n is a line break
/// </summary>	
public string desc;
/// <summary>
/// vigor buys a day
/// </summary>	
public int vigorCount;
	//
	// end of auto generated fields
	//
	//按id索引配置项字典
	public static Dictionary<int, VIPConfig> dic = new Dictionary<int, VIPConfig>();

	//配置项列表
	public static List<VIPConfig> arr = new List<VIPConfig>();
	/// <summary>
	/// Empties both tables, then asks ConfFact for the file. Rows are stored only when OnLoaded
	/// runs.
	/// </summary>
	public static void Load()
	{
		dic.Clear();
		arr.Clear();
        ConfFact.ReqConf("VIPConfig.dk", OnLoaded);
	}

	/// <summary>
	/// Adds every arr entry to dic. Dictionary.Add throws on an id already present, which is the
	/// case right after OnLoaded.
	/// </summary>
	public static void PostInitDic()
	{ 		
		foreach (VIPConfig c in arr)
		{
			dic.Add(c.id, c);
		}
	}

    /// <summary>
    /// Parses one VIP level per line.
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

                VIPConfig param = new VIPConfig();

                param.id = System.Convert.ToInt32(dataArray[0] == string.Empty ? "0" : dataArray[0].Trim());
                param.expRequired = System.Convert.ToInt32(dataArray[1] == string.Empty ? "0" : dataArray[1].Trim());
                param.desc = dataArray[2];
                param.vigorCount = System.Convert.ToInt32(dataArray[3] == string.Empty ? "0" : dataArray[3].Trim());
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
