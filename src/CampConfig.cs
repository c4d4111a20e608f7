using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Camp battle entries
/// </summary>
[System.Serializable]
public class CampConfig	
{
/// <summary>
/// camp id
/// </summary>	
public int id;
/// <summary>
/// battle map scene
/// </summary>	
public int scene;
	//
	// end of auto generated fields
	//
	//按id索引配置项字典
	public static Dictionary<int, CampConfig> dic = new Dictionary<int, CampConfig>();

	//配置项列表
	public static List<CampConfig> arr = new List<CampConfig>();
	/// <summary>
	/// Empties both tables, then asks ConfFact for the file. Rows are stored only when OnLoaded
	/// runs.
	/// </summary>
	public static void Load()
	{
		dic.Clear();
		arr.Clear();
        ConfFact.ReqConf("CampConfig.dk", OnLoaded);
	}

	/// <summary>
	/// Adds every arr entry to dic. Dictionary.Add throws on an id already present, which is the
	/// case right after OnLoaded.
	/// </summary>
	public static void PostInitDic()
	{ 		
		foreach (CampConfig c in arr)
		{
			dic.Add(c.id, c);
		}
	}

    /// <summary>
    /// Parses one camp per line.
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

                // A column past the table's 2 columns, starting with "1", marks the row disabled.
                if (dataArray.Length > 2 && dataArray[2].StartsWith("1"))
                    continue;

                for (int iter = 0; iter < dataArray.Length; ++iter)
                {
                    dataArray[iter] = dataArray[iter].Replace("\\u2c", ",");
                }

                CampConfig param = new CampConfig();

                param.id = System.Convert.ToInt32(dataArray[0] == string.Empty ? "0" : dataArray[0].Trim());
                param.scene = System.Convert.ToInt32(dataArray[1] == string.Empty ? "0" : dataArray[1].Trim());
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
