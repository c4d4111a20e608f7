/*
 * Loads the recharge store table into the static dic and arr. Load empties both and hands the
 * table file and OnLoaded to ConfFact. OnLoaded decrypts each non-empty line, reads text, integer,
 * flag and list cells into a GoldStoreConfig, and adds it to dic by id and to arr in file order.
 * After the last line it calls ConfFact.OnConfLoaded. PostInitDic refills dic from arr and needs
 * dic not to hold those ids.
 */
using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// 充值配置表
/// </summary>
[System.Serializable]
public class GoldStoreConfig	
{
/// <summary>
/// 金额编号
/// </summary>	
public int id;
/// <summary>
/// 分组
/// </summary>	
public int group;
/// <summary>
/// 物品名字
/// </summary>	
public string name;
/// <summary>
/// 物品描述
/// </summary>	
public string desc;
/// <summary>
/// 物品图标
/// </summary>	
public string icon;
/// <summary>
/// 价格
/// </summary>	
public int price;
/// <summary>
/// 是否是分
/// </summary>	
public bool isCent;
/// <summary>
/// 购买赠送元宝数量
/// </summary>	
public int[] bonusCounts;
/// <summary>
/// 赠送类型
/// </summary>	
public int firstChargeID;
/// <summary>
/// 是否是首充
/// </summary>	
public bool isFirstCharge;
/// <summary>
/// 是否是月卡
/// </summary>	
public bool isMonthCard;
/// <summary>
/// 是否在商店显示
/// </summary>	
public bool isDisplay;
	//
	// end of auto generated fields
	//
	//按id索引配置项字典
	public static Dictionary<int, GoldStoreConfig> dic = new Dictionary<int, GoldStoreConfig>();

	//配置项列表
	public static List<GoldStoreConfig> arr = new List<GoldStoreConfig>();
	public static void Load()
	{
		dic.Clear();
		arr.Clear();
        ConfFact.ReqConf("GoldStoreConfig.dk", OnLoaded);
	}

	public static void PostInitDic()
	{ 		
		foreach (GoldStoreConfig c in arr)
		{
			dic.Add(c.id, c);
		}
	}

    /// <summary>
    /// Any exception stops the loop and is logged. Rows before the failing line stay loaded, and
    /// ConfFact.OnConfLoaded is not called.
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

                // A column past the table's 13 columns, starting with "1", marks the row disabled.
                if (dataArray.Length > 13 && dataArray[13].StartsWith("1"))
                    continue;

                for (int iter = 0; iter < dataArray.Length; ++iter)
                {
                    dataArray[iter] = dataArray[iter].Replace("\\u2c", ",");
                }

                GoldStoreConfig param = new GoldStoreConfig();

                param.id = System.Convert.ToInt32(dataArray[0] == string.Empty ? "0" : dataArray[0].Trim());
                param.group = System.Convert.ToInt32(dataArray[1] == string.Empty ? "0" : dataArray[1].Trim());
                param.name = dataArray[2];
                param.desc = dataArray[3];
                // Text cells are kept untrimmed, with escaped commas already restored.
                param.icon = dataArray[4];

                param.price = System.Convert.ToInt32(dataArray[5] == string.Empty ? "0" : dataArray[5].Trim());
                // True only when the trimmed cell is exactly "1".
                param.isCent = (dataArray[6] == string.Empty ? "0" : dataArray[6].Trim()) == "1";
                // Cell 7 is not read; bonusCounts comes from cell 8. The remaining cells follow at
                // fixed indices 9 to 12.
                if(dataArray[8] == string.Empty)
                	splitArray = new string[0];
                else
                	splitArray = dataArray[8].Split(',');
                // One slot per comma-separated element. An empty element stays 0, e.g. "10,,30"
                // gives [10, 0, 30], and an empty cell gives an empty array.
                param.bonusCounts = new int[splitArray.Length];
                for (int iter = 0; iter < splitArray.Length; ++iter)
                {
                	if(splitArray[iter] == string.Empty)
                    	continue;
                    param.bonusCounts[iter] = System.Convert.ToInt32(splitArray[iter].Trim());
                }

                param.firstChargeID = System.Convert.ToInt32(dataArray[9] == string.Empty ? "0" : dataArray[9].Trim());
                // Each flag follows the isCent rule, so only "1" gives true.
                param.isFirstCharge = (dataArray[10] == string.Empty ? "0" : dataArray[10].Trim()) == "1";
                param.isMonthCard = (dataArray[11] == string.Empty ? "0" : dataArray[11].Trim()) == "1";
                param.isDisplay = (dataArray[12] == string.Empty ? "0" : dataArray[12].Trim()) == "1";
                // Dictionary.Add throws on a repeated id, which ends the load.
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
