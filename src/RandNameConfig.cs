using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Random name parts
/// </summary>
[System.Serializable]
public class RandNameConfig	
{
/// <summary>
/// id
/// </summary>	
public int id;
/// <summary>
/// first part
/// </summary>	
public string firstName;
/// <summary>
/// second part
/// </summary>	
public string lastName;
	//
	// end of auto generated fields
	//
	//按id索引配置项字典
	public static Dictionary<int, RandNameConfig> dic = new Dictionary<int, RandNameConfig>();

	//配置项列表
	public static List<RandNameConfig> arr = new List<RandNameConfig>();
	/// <summary>
	/// Empties both tables, then asks ConfFact for the file. Rows are stored only when OnLoaded
	/// runs.
	/// </summary>
	public static void Load()
	{
		dic.Clear();
		arr.Clear();
        ConfFact.ReqConf("RandNameConfig.dk", OnLoaded);
	}

	/// <summary>
	/// Adds every arr entry to dic. Dictionary.Add throws on an id already present, which is the
	/// case right after OnLoaded.
	/// </summary>
	public static void PostInitDic()
	{ 		
		foreach (RandNameConfig c in arr)
		{
			dic.Add(c.id, c);
		}
	}

    /// <summary>
    /// Parses one pair of name parts per line; a random name joins the first part of one row to the
    /// second part of another.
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

                // A column past the table's 3 columns, starting with "1", marks the row disabled.
                if (dataArray.Length > 3 && dataArray[3].StartsWith("1"))
                    continue;

                for (int iter = 0; iter < dataArray.Length; ++iter)
                {
                    dataArray[iter] = dataArray[iter].Replace("\\u2c", ",");
                }

                RandNameConfig param = new RandNameConfig();

                param.id = System.Convert.ToInt32(dataArray[0] == string.Empty ? "0" : dataArray[0].Trim());
                param.firstName = dataArray[1];
                param.lastName = dataArray[2];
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
