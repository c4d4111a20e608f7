/*
 * Loads the guild parameter table into the static dic and arr. Load clears both and hands the
 * table file and OnLoaded to ConfFact. OnLoaded decrypts each non-empty line into 35 cells and
 * parses them into a GuildInitConfig, in the fixed order integers, one double, then integer lists
 * with a few integers between them. It adds each row to dic by id and to arr, then calls
 * ConfFact.OnConfLoaded. PostInitDic refills dic from arr and needs dic not to hold those ids.
 */
using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// 公会参数全局配置
/// </summary>
[System.Serializable]
public class GuildInitConfig	
{
/// <summary>
/// 编号
/// </summary>	
public int id;
/// <summary>
/// 名子
/// </summary>	
public string desc;
/// <summary>
/// 公会初始成员
/// </summary>	
public int MemberLimit;
/// <summary>
/// 公会活跃值上限
/// </summary>	
public int ActiveLimit;
/// <summary>
/// 公会贡献值上限
/// </summary>	
public int SingleLimit;
/// <summary>
/// 公会加入最低等级要求
/// </summary>	
public int JoinLeastLv;
/// <summary>
/// 公会公告字数
/// </summary>	
public int NoticeLength;
/// <summary>
/// 公会名子字数
/// </summary>	
public int GuildNameLength;
/// <summary>
/// 创建花费
/// </summary>	
public int CreateDiamond;
/// <summary>
/// 长老副公会长个数
/// </summary>	
public int EldersNums;
/// <summary>
/// 回归增加资金
/// </summary>	
public int BackToAdd;
/// <summary>
/// 回归联系同一公会5人增加资金
/// </summary>	
public int BackToAddSame;
/// <summary>
/// 直属战力7天越级奖励
/// </summary>	
public int SevenDaysAdd;
/// <summary>
/// 申请数量上限
/// </summary>	
public int ApplyNums;
/// <summary>
/// 每活跃度消耗体力
/// </summary>	
public int StrengthToActive;
/// <summary>
/// 佣兵召回费用
/// </summary>	
public int MercenaryRecall;
/// <summary>
/// 每点公会货币增加抽奖几率
/// </summary>	
public double PumpedInfo;
/// <summary>
/// 升级学院消耗公会货币
/// </summary>	
public int DumpQueueMoney;
/// <summary>
/// 增加学院队列消耗公会货币
/// </summary>	
public int GetDumpQueueMoney;
/// <summary>
/// 每日领取次数
/// </summary>	
public int[] AllotItemTimes;
/// <summary>
/// 首先伤害奖励类型
/// </summary>	
public int[] FirstHurtAwardsType;
/// <summary>
/// 首先伤害奖励数量
/// </summary>	
public int[] FirstHurtAwardsCount;
/// <summary>
/// 最快击杀奖励类型
/// </summary>	
public int[] FastKillAwardsType;
/// <summary>
/// 最快击杀奖励数量
/// </summary>	
public int[] FastKillAwardsCount;
/// <summary>
/// 首先击杀奖励类型
/// </summary>	
public int[] FirstKillAwardsType;
/// <summary>
/// 首先击杀奖励数量
/// </summary>	
public int[] FirstKillAwardsCount;
/// <summary>
/// 小队击杀掉落类型
/// </summary>	
public int[] PveGroupKillAwardType;
/// <summary>
/// 小队击杀掉落数量
/// </summary>	
public int[] PveGroupKillAwardCount;
/// <summary>
/// 额外掉落次数
/// </summary>	
public int PveGroupKillExraAwardTime;
/// <summary>
/// 小队击杀额外掉落类型
/// </summary>	
public int[] PveGroupKillExraAwardType;
/// <summary>
/// 小队击杀额外掉落数量
/// </summary>	
public int[] PveGroupKillExraAwardCount;
/// <summary>
/// 最后一击掉落类型
/// </summary>	
public int[] PveGroupLastKillerAwardType;
/// <summary>
/// 最后一击掉落数量
/// </summary>	
public int[] PveGroupLastKillerAwardCount;
/// <summary>
/// 全民清剿每日重置次数
/// </summary>	
public int ManuallTimes;
/// <summary>
/// 威望总领取每日重置次数
/// </summary>	
public int PveGroupDailyTimes;
	//
	// end of auto generated fields
	//
	//按id索引配置项字典
	public static Dictionary<int, GuildInitConfig> dic = new Dictionary<int, GuildInitConfig>();

	//配置项列表
	public static List<GuildInitConfig> arr = new List<GuildInitConfig>();
	public static void Load()
	{
		dic.Clear();
		arr.Clear();
        // ConfFact receives the file name and OnLoaded, which is handed the table's text.
        ConfFact.ReqConf("GuildInitConfig.dk", OnLoaded);
	}

	public static void PostInitDic()
	{ 		
		// Dictionary.Add throws on an id already present. Because OnLoaded also fills dic, this
		// only works after dic has been emptied or lacks arr's ids.
		foreach (GuildInitConfig c in arr)
		{
			dic.Add(c.id, c);
		}
	}

    /// <summary>
    /// The try wraps the whole parse, so one bad line ends it. Rows parsed before it remain in dic
    /// and arr, and OnConfLoaded is not called.
    /// </summary>
    static void OnLoaded(string text)
    {
        try
        {
            string conText = null;
            string[] dataArray, splitArray;

            // Lines are separated by '\n'. An empty entry, such as one after a trailing newline,
            // is skipped below.
            string[] lines = text.Split('\n');
            for (int i = 0; i < lines.Length; ++i)
            {
                conText = lines[i];
                if (conText.Length <= 0)
                {
                    continue;
                }

                // The decrypted line is read as comma-separated cells. Cells 0 to 34 are all read
                // by index, so a shorter row throws IndexOutOfRangeException.
                dataArray = DesUtil.Decrypt(conText).Split(',');

                // A column past the table's 35 columns, starting with "1", marks the row disabled.
                if (dataArray.Length > 35 && dataArray[35].StartsWith("1"))
                    continue;

                for (int iter = 0; iter < dataArray.Length; ++iter)
                {
                    dataArray[iter] = dataArray[iter].Replace("\\u2c", ",");
                }

                GuildInitConfig param = new GuildInitConfig();

                // Trimmed before parsing; an empty id cell reads as 0.
                param.id = System.Convert.ToInt32(dataArray[0] == string.Empty ? "0" : dataArray[0].Trim());
                // desc is copied without trimming.
                param.desc = dataArray[1];
                // Cells 2 to 15 are single integers, each empty cell reading 0 and any non-numeric
                // text throwing FormatException.
                param.MemberLimit = System.Convert.ToInt32(dataArray[2] == string.Empty ? "0" : dataArray[2].Trim());
                param.ActiveLimit = System.Convert.ToInt32(dataArray[3] == string.Empty ? "0" : dataArray[3].Trim());
                param.SingleLimit = System.Convert.ToInt32(dataArray[4] == string.Empty ? "0" : dataArray[4].Trim());
                param.JoinLeastLv = System.Convert.ToInt32(dataArray[5] == string.Empty ? "0" : dataArray[5].Trim());
                param.NoticeLength = System.Convert.ToInt32(dataArray[6] == string.Empty ? "0" : dataArray[6].Trim());
                param.GuildNameLength = System.Convert.ToInt32(dataArray[7] == string.Empty ? "0" : dataArray[7].Trim());
                param.CreateDiamond = System.Convert.ToInt32(dataArray[8] == string.Empty ? "0" : dataArray[8].Trim());
                param.EldersNums = System.Convert.ToInt32(dataArray[9] == string.Empty ? "0" : dataArray[9].Trim());
                param.BackToAdd = System.Convert.ToInt32(dataArray[10] == string.Empty ? "0" : dataArray[10].Trim());
                param.BackToAddSame = System.Convert.ToInt32(dataArray[11] == string.Empty ? "0" : dataArray[11].Trim());
                param.SevenDaysAdd = System.Convert.ToInt32(dataArray[12] == string.Empty ? "0" : dataArray[12].Trim());
                param.ApplyNums = System.Convert.ToInt32(dataArray[13] == string.Empty ? "0" : dataArray[13].Trim());
                param.StrengthToActive = System.Convert.ToInt32(dataArray[14] == string.Empty ? "0" : dataArray[14].Trim());
                param.MercenaryRecall = System.Convert.ToInt32(dataArray[15] == string.Empty ? "0" : dataArray[15].Trim());
                // The only double in this table. It is parsed with InvariantCulture, so "0.05"
                // means 0.05 on every device locale.
                param.PumpedInfo = System.Convert.ToDouble(dataArray[16] == string.Empty ? "0" : dataArray[16].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                param.DumpQueueMoney = System.Convert.ToInt32(dataArray[17] == string.Empty ? "0" : dataArray[17].Trim());
                param.GetDumpQueueMoney = System.Convert.ToInt32(dataArray[18] == string.Empty ? "0" : dataArray[18].Trim());
                // Every list below uses the same steps. An empty cell gives a zero-length array,
                // never null, and elements split on restored commas.
                if(dataArray[19] == string.Empty)
                	splitArray = new string[0];
                else
                	splitArray = dataArray[19].Split(',');
                // An empty element between commas is skipped and stays 0; e.g. "1,,2" gives [1, 0,
                // 2].
                param.AllotItemTimes = new int[splitArray.Length];
                for (int iter = 0; iter < splitArray.Length; ++iter)
                {
                	if(splitArray[iter] == string.Empty)
                    	continue;
                    param.AllotItemTimes[iter] = System.Convert.ToInt32(splitArray[iter].Trim());
                }
                if(dataArray[20] == string.Empty)
                	splitArray = new string[0];
                else
                	splitArray = dataArray[20].Split(',');
                // Type and count lists come from separate cells and are parsed independently.
                // Nothing here makes them the same length, e.g. "1,2" and "100" give arrays of 2
                // and 1.
                param.FirstHurtAwardsType = new int[splitArray.Length];
                for (int iter = 0; iter < splitArray.Length; ++iter)
                {
                	if(splitArray[iter] == string.Empty)
                    	continue;
                    param.FirstHurtAwardsType[iter] = System.Convert.ToInt32(splitArray[iter].Trim());
                }
                if(dataArray[21] == string.Empty)
                	splitArray = new string[0];
                else
                	splitArray = dataArray[21].Split(',');
                param.FirstHurtAwardsCount = new int[splitArray.Length];
                for (int iter = 0; iter < splitArray.Length; ++iter)
                {
                	if(splitArray[iter] == string.Empty)
                    	continue;
                    param.FirstHurtAwardsCount[iter] = System.Convert.ToInt32(splitArray[iter].Trim());
                }
                if(dataArray[22] == string.Empty)
                	splitArray = new string[0];
                else
                	splitArray = dataArray[22].Split(',');
                param.FastKillAwardsType = new int[splitArray.Length];
                for (int iter = 0; iter < splitArray.Length; ++iter)
                {
                	if(splitArray[iter] == string.Empty)
                    	continue;
                    param.FastKillAwardsType[iter] = System.Convert.ToInt32(splitArray[iter].Trim());
                }
                if(dataArray[23] == string.Empty)
                	splitArray = new string[0];
                else
                	splitArray = dataArray[23].Split(',');
                param.FastKillAwardsCount = new int[splitArray.Length];
                for (int iter = 0; iter < splitArray.Length; ++iter)
                {
                	if(splitArray[iter] == string.Empty)
                    	continue;
                    param.FastKillAwardsCount[iter] = System.Convert.ToInt32(splitArray[iter].Trim());
                }
                if(dataArray[24] == string.Empty)
                	splitArray = new string[0];
                else
                	splitArray = dataArray[24].Split(',');
                param.FirstKillAwardsType = new int[splitArray.Length];
                for (int iter = 0; iter < splitArray.Length; ++iter)
                {
                	if(splitArray[iter] == string.Empty)
                    	continue;
                    param.FirstKillAwardsType[iter] = System.Convert.ToInt32(splitArray[iter].Trim());
                }
                if(dataArray[25] == string.Empty)
                	splitArray = new string[0];
                else
                	splitArray = dataArray[25].Split(',');
                param.FirstKillAwardsCount = new int[splitArray.Length];
                for (int iter = 0; iter < splitArray.Length; ++iter)
                {
                	if(splitArray[iter] == string.Empty)
                    	continue;
                    param.FirstKillAwardsCount[iter] = System.Convert.ToInt32(splitArray[iter].Trim());
                }
                if(dataArray[26] == string.Empty)
                	splitArray = new string[0];
                else
                	splitArray = dataArray[26].Split(',');
                param.PveGroupKillAwardType = new int[splitArray.Length];
                for (int iter = 0; iter < splitArray.Length; ++iter)
                {
                	if(splitArray[iter] == string.Empty)
                    	continue;
                    param.PveGroupKillAwardType[iter] = System.Convert.ToInt32(splitArray[iter].Trim());
                }
                if(dataArray[27] == string.Empty)
                	splitArray = new string[0];
                else
                	splitArray = dataArray[27].Split(',');
                param.PveGroupKillAwardCount = new int[splitArray.Length];
                for (int iter = 0; iter < splitArray.Length; ++iter)
                {
                	if(splitArray[iter] == string.Empty)
                    	continue;
                    param.PveGroupKillAwardCount[iter] = System.Convert.ToInt32(splitArray[iter].Trim());
                }
                // A single integer between two list cells. Cell 28 must stay a plain number,
                // because a comma list here would fail to parse.
                param.PveGroupKillExraAwardTime = System.Convert.ToInt32(dataArray[28] == string.Empty ? "0" : dataArray[28].Trim());
                if(dataArray[29] == string.Empty)
                	splitArray = new string[0];
                else
                	splitArray = dataArray[29].Split(',');
                param.PveGroupKillExraAwardType = new int[splitArray.Length];
                for (int iter = 0; iter < splitArray.Length; ++iter)
                {
                	if(splitArray[iter] == string.Empty)
                    	continue;
                    param.PveGroupKillExraAwardType[iter] = System.Convert.ToInt32(splitArray[iter].Trim());
                }
                if(dataArray[30] == string.Empty)
                	splitArray = new string[0];
                else
                	splitArray = dataArray[30].Split(',');
                param.PveGroupKillExraAwardCount = new int[splitArray.Length];
                for (int iter = 0; iter < splitArray.Length; ++iter)
                {
                	if(splitArray[iter] == string.Empty)
                    	continue;
                    param.PveGroupKillExraAwardCount[iter] = System.Convert.ToInt32(splitArray[iter].Trim());
                }
                if(dataArray[31] == string.Empty)
                	splitArray = new string[0];
                else
                	splitArray = dataArray[31].Split(',');
                param.PveGroupLastKillerAwardType = new int[splitArray.Length];
                for (int iter = 0; iter < splitArray.Length; ++iter)
                {
                	if(splitArray[iter] == string.Empty)
                    	continue;
                    param.PveGroupLastKillerAwardType[iter] = System.Convert.ToInt32(splitArray[iter].Trim());
                }
                if(dataArray[32] == string.Empty)
                	splitArray = new string[0];
                else
                	splitArray = dataArray[32].Split(',');
                param.PveGroupLastKillerAwardCount = new int[splitArray.Length];
                for (int iter = 0; iter < splitArray.Length; ++iter)
                {
                	if(splitArray[iter] == string.Empty)
                    	continue;
                    param.PveGroupLastKillerAwardCount[iter] = System.Convert.ToInt32(splitArray[iter].Trim());
                }
                // The last two cells are single integers and read as 0 when empty.
                param.ManuallTimes = System.Convert.ToInt32(dataArray[33] == string.Empty ? "0" : dataArray[33].Trim());
                param.PveGroupDailyTimes = System.Convert.ToInt32(dataArray[34] == string.Empty ? "0" : dataArray[34].Trim());
                // A repeated id throws here before the row reaches arr.
                dic.Add(param.id, param);
                arr.Add(param);
            }

            // Reached only after every line parsed without an exception.
            ConfFact.OnConfLoaded();
        }
        catch (System.Exception e)
        {
            // The exception is logged and not rethrown, so the caller gets no completion signal
            // for this table.
            Logger.LogException(e);
        }
    }

}
