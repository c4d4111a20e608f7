/*
 * Loads the hero table into the static dic and arr. Load empties both and hands the table file and
 * OnLoaded to ConfFact. OnLoaded decrypts each non-empty line and splits it into cells. It turns
 * scalar cells into numbers or flags and list cells into arrays, then adds each finished row to
 * dic by id and to arr in file order. After the last line it calls ConfFact.OnConfLoaded.
 * PostInitDic fills dic from arr and needs dic not to hold those ids already.
 */
using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// 英雄配置
/// </summary>
[System.Serializable]
public class FigureUnitConfig	
{
/// <summary>
/// 英雄ID
/// </summary>	
public int id;
/// <summary>
/// 英雄名称（有多个时随机取
/// </summary>	
public string name;
/// <summary>
/// 备注描述
/// </summary>	
public string desc;
/// <summary>
/// 头像
/// </summary>	
public string[] icon;
/// <summary>
/// md资源名称（有多个时随机取
/// </summary>	
public string[] unitCollectionName;
/// <summary>
/// 资源类型
/// </summary>	
public int resType;
/// <summary>
/// 表面人物缩放比例
/// </summary>	
public double uiScale;
/// <summary>
/// 战斗时,人物的缩放比例
/// </summary>	
public double battleScale;
/// <summary>
/// 持有技能
/// </summary>	
public int[] skillIds;
/// <summary>
/// 移动速度:1-10
/// </summary>	
public double moveSpeed;
/// <summary>
/// 人物半径
/// </summary>	
public int[] unitSize;
/// <summary>
/// 头顶在移动目标点的位置偏移量
/// </summary>	
public float[] topAnchor;
/// <summary>
/// 头顶左侧在移动目标点的位置偏移量
/// </summary>	
public float[] topLeftAnchor;
/// <summary>
/// 头顶右侧在移动目标点的位置偏移量
/// </summary>	
public float[] topRightAnchor;
/// <summary>
/// 身体左侧在移动目标点的位置偏移量（交换前血条
/// </summary>	
public float[] leftAnchor;
/// <summary>
/// 身体右侧在移动目标点的位置偏移量（交换前血条
/// </summary>	
public float[] rightAnchor;
/// <summary>
/// 中间在移动目标点的位置偏移量（交换前血条)
/// </summary>	
public float[] midAnchor;
/// <summary>
/// 战斗的站位
/// </summary>	
public int[] unitInitPos;
/// <summary>
/// 是否可复活
/// </summary>	
public bool canRevive;
/// <summary>
/// 攻击时，是否可移动
/// </summary>	
public bool canMove;
/// <summary>
/// 只会该配置里面指定的技能，不会使用非队伍技能
/// </summary>	
public int[] onlySkillIds;
/// <summary>
/// 音频资源名称
/// </summary>	
public string deadSeName;
/// <summary>
/// 英雄声音资源名
/// </summary>	
public string heroVoice;
/// <summary>
/// 是否更换EP蓝背景
/// </summary>	
public bool EPBarColor;
	//
	// end of auto generated fields
	//
	//按id索引配置项字典
	public static Dictionary<int, FigureUnitConfig> dic = new Dictionary<int, FigureUnitConfig>();

	//配置项列表
	public static List<FigureUnitConfig> arr = new List<FigureUnitConfig>();
	public static void Load()
	{
		// Both collections are emptied here rather than in OnLoaded, so a repeated Load starts
		// from nothing before its rows arrive.
		dic.Clear();
		arr.Clear();
        ConfFact.ReqConf("FigureUnitConfig.dk", OnLoaded);
	}

	/// <summary>
	/// Dictionary.Add throws on an id already present. OnLoaded fills dic as well as arr, so this
	/// succeeds only once dic has been emptied or lacks every id in arr.
	/// </summary>
	public static void PostInitDic()
	{ 		
		foreach (FigureUnitConfig c in arr)
		{
			dic.Add(c.id, c);
		}
	}

    /// <summary>
    /// Receives the whole table text. Any exception ends the loop, is logged and skips
    /// ConfFact.OnConfLoaded, while rows added before it stay in dic and arr. Causes include a
    /// short row, an unparsable number or a repeated id.
    /// </summary>
    static void OnLoaded(string text)
    {
        try
        {
            string conText = null;
            string[] dataArray, splitArray;

            // Splits on '\n' only. Empty entries, such as the one after a final newline, are
            // skipped just below.
            string[] lines = text.Split('\n');
            for (int i = 0; i < lines.Length; ++i)
            {
                conText = lines[i];
                if (conText.Length <= 0)
                {
                    continue;
                }

                // Each line is decrypted before splitting, and the result is read as a
                // comma-separated row. Cells 0 to 23 are all read below, so a row with fewer than
                // 24 cells throws IndexOutOfRangeException.
                dataArray = DesUtil.Decrypt(conText).Split(',');

                // A column past the table's 24 columns, starting with "1", marks the row disabled.
                if (dataArray.Length > 24 && dataArray[24].StartsWith("1"))
                    continue;

                for (int iter = 0; iter < dataArray.Length; ++iter)
                {
                    dataArray[iter] = dataArray[iter].Replace("\\u2c", ",");
                }

                FigureUnitConfig param = new FigureUnitConfig();

                // An empty id cell becomes 0. Surrounding spaces are trimmed before
                // Convert.ToInt32, so " 12 " reads as 12.
                param.id = System.Convert.ToInt32(dataArray[0] == string.Empty ? "0" : dataArray[0].Trim());
                param.name = dataArray[1];
                param.desc = dataArray[2];
                if(dataArray[3] == string.Empty)
                	splitArray = new string[0];
                else
                	splitArray = dataArray[3].Split(',');
                // The array gets one slot per comma-separated element. An empty element is skipped
                // and leaves null in its slot; e.g. "a,,b" gives ["a", null, "b"]. An empty cell
                // gives an empty array, never null.
                param.icon = new string[splitArray.Length];
                for (int iter = 0; iter < splitArray.Length; ++iter)
                {
                	if(splitArray[iter] == string.Empty)
                    	continue;
                    param.icon[iter] = splitArray[iter];
                }
                if(dataArray[4] == string.Empty)
                	splitArray = new string[0];
                else
                	splitArray = dataArray[4].Split(',');
                param.unitCollectionName = new string[splitArray.Length];
                for (int iter = 0; iter < splitArray.Length; ++iter)
                {
                	if(splitArray[iter] == string.Empty)
                    	continue;
                    param.unitCollectionName[iter] = splitArray[iter];
                }
                // Scalar integers follow the id rule: an empty cell reads 0 and other text must
                // parse as an int, or the whole load stops.
                param.resType = System.Convert.ToInt32(dataArray[5] == string.Empty ? "0" : dataArray[5].Trim());
                // Doubles use InvariantCulture, so "1.5" parses as 1.5 regardless of the device's
                // decimal separator.
                param.uiScale = System.Convert.ToDouble(dataArray[6] == string.Empty ? "0" : dataArray[6].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                param.battleScale = System.Convert.ToDouble(dataArray[7] == string.Empty ? "0" : dataArray[7].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                if(dataArray[8] == string.Empty)
                	splitArray = new string[0];
                else
                	splitArray = dataArray[8].Split(',');
                // In int arrays a skipped element stays 0; e.g. "1001,,1003" gives [1001, 0,
                // 1003]. Each non-empty element is trimmed before parsing.
                param.skillIds = new int[splitArray.Length];
                for (int iter = 0; iter < splitArray.Length; ++iter)
                {
                	if(splitArray[iter] == string.Empty)
                    	continue;
                    param.skillIds[iter] = System.Convert.ToInt32(splitArray[iter].Trim());
                }
                param.moveSpeed = System.Convert.ToDouble(dataArray[9] == string.Empty ? "0" : dataArray[9].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                if(dataArray[10] == string.Empty)
                	splitArray = new string[0];
                else
                	splitArray = dataArray[10].Split(',');
                param.unitSize = new int[splitArray.Length];
                for (int iter = 0; iter < splitArray.Length; ++iter)
                {
                	if(splitArray[iter] == string.Empty)
                    	continue;
                    param.unitSize[iter] = System.Convert.ToInt32(splitArray[iter].Trim());
                }
                if(dataArray[11] == string.Empty)
                	splitArray = new string[0];
                else
                	splitArray = dataArray[11].Split(',');
                // Anchor cells become float arrays through Convert.ToSingle with InvariantCulture.
                // Their length is not fixed here: "0.5,1.2" gives two values and an empty cell
                // gives none.
                param.topAnchor = new float[splitArray.Length];
                for (int iter = 0; iter < splitArray.Length; ++iter)
                {
                	if(splitArray[iter] == string.Empty)
                    	continue;
                    param.topAnchor[iter] = System.Convert.ToSingle(splitArray[iter].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                }
                if(dataArray[12] == string.Empty)
                	splitArray = new string[0];
                else
                	splitArray = dataArray[12].Split(',');
                param.topLeftAnchor = new float[splitArray.Length];
                for (int iter = 0; iter < splitArray.Length; ++iter)
                {
                	if(splitArray[iter] == string.Empty)
                    	continue;
                    param.topLeftAnchor[iter] = System.Convert.ToSingle(splitArray[iter].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                }
                if(dataArray[13] == string.Empty)
                	splitArray = new string[0];
                else
                	splitArray = dataArray[13].Split(',');
                param.topRightAnchor = new float[splitArray.Length];
                for (int iter = 0; iter < splitArray.Length; ++iter)
                {
                	if(splitArray[iter] == string.Empty)
                    	continue;
                    param.topRightAnchor[iter] = System.Convert.ToSingle(splitArray[iter].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                }
                if(dataArray[14] == string.Empty)
                	splitArray = new string[0];
                else
                	splitArray = dataArray[14].Split(',');
                param.leftAnchor = new float[splitArray.Length];
                for (int iter = 0; iter < splitArray.Length; ++iter)
                {
                	if(splitArray[iter] == string.Empty)
                    	continue;
                    param.leftAnchor[iter] = System.Convert.ToSingle(splitArray[iter].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                }
                if(dataArray[15] == string.Empty)
                	splitArray = new string[0];
                else
                	splitArray = dataArray[15].Split(',');
                param.rightAnchor = new float[splitArray.Length];
                for (int iter = 0; iter < splitArray.Length; ++iter)
                {
                	if(splitArray[iter] == string.Empty)
                    	continue;
                    param.rightAnchor[iter] = System.Convert.ToSingle(splitArray[iter].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                }
                if(dataArray[16] == string.Empty)
                	splitArray = new string[0];
                else
                	splitArray = dataArray[16].Split(',');
                param.midAnchor = new float[splitArray.Length];
                for (int iter = 0; iter < splitArray.Length; ++iter)
                {
                	if(splitArray[iter] == string.Empty)
                    	continue;
                    param.midAnchor[iter] = System.Convert.ToSingle(splitArray[iter].Trim(), System.Globalization.CultureInfo.InvariantCulture);
                }
                if(dataArray[17] == string.Empty)
                	splitArray = new string[0];
                else
                	splitArray = dataArray[17].Split(',');
                // Same element rules as the other int lists: an empty cell gives an empty array
                // and an empty element leaves 0.
                param.unitInitPos = new int[splitArray.Length];
                for (int iter = 0; iter < splitArray.Length; ++iter)
                {
                	if(splitArray[iter] == string.Empty)
                    	continue;
                    param.unitInitPos[iter] = System.Convert.ToInt32(splitArray[iter].Trim());
                }
                // A flag is true only for the trimmed text "1"; an empty cell, "0", "true" or any
                // other text gives false.
                param.canRevive = (dataArray[18] == string.Empty ? "0" : dataArray[18].Trim()) == "1";
                param.canMove = (dataArray[19] == string.Empty ? "0" : dataArray[19].Trim()) == "1";
                if(dataArray[20] == string.Empty)
                	splitArray = new string[0];
                else
                	splitArray = dataArray[20].Split(',');
                param.onlySkillIds = new int[splitArray.Length];
                for (int iter = 0; iter < splitArray.Length; ++iter)
                {
                	if(splitArray[iter] == string.Empty)
                    	continue;
                    param.onlySkillIds[iter] = System.Convert.ToInt32(splitArray[iter].Trim());
                }
                // Sound names are copied as they stand after comma unescaping, without trimming,
                // so any spaces in the cell are kept.
                param.deadSeName = dataArray[21];
                param.heroVoice = dataArray[22];
                param.EPBarColor = (dataArray[23] == string.Empty ? "0" : dataArray[23].Trim()) == "1";
                // Adding to dic first means a duplicate id throws before the row reaches arr.
                dic.Add(param.id, param);
                arr.Add(param);
            }

            // Reached only when every line parsed without an exception.
            ConfFact.OnConfLoaded();
        }
        catch (System.Exception e)
        {
            Logger.LogException(e);
        }
    }

}
