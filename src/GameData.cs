/*
 * Stores every setting in one string, data, as entries "name value" that each end with the two
 * characters "/n", kept in PlayerPrefs under "GameData". Awake loads it and reads resources into
 * GameManager; SaveData writes them back and stores the string.
 */
using UnityEngine;

public class GameData : MonoBehaviour
{
	public bool resetEveryStart = true;
	public static string data = " ";
	public static string charactersShop = "100";

	void Awake()
	{
		data = PlayerPrefs.GetString("GameData");
		GameManager.currShroomzCount = GetValFromData("CurrShroomz");
		GameManager.funOMeter = GetValFromData("CurrSmiles");
		charactersShop = GetValFromData("CharactersShop").ToString();
		if (PlayerPrefs.GetString("FirstRun") != "false")
		{
			GameGUI.startMenuState = StartMenuState.howTo;
			ResetResources();
			// FirstRun is written after ResetResources, whose PlayerPrefs.DeleteAll would
			// otherwise wipe it.
			PlayerPrefs.SetString("FirstRun", "false");
			SetDataVal("RunDistanceHigh", "200");
			SetDataVal("RunTimeHigh", "180");
			SetDataVal("FpsCounter", "-1");
			SetDataVal("MusicVolume", "5");
			SetDataVal("EnemySoundVolume", "5");
			SaveData();
		}
		PlayerPrefs.SetString("LastStartedGameVersion", Application.version);
		FPSCounter.isOn = (GetValFromData("FpsCounter") > 0);
		if (PlayerPrefs.GetString("CharactersShop").Length == 0)
		{
			PlayerPrefs.SetString("CharactersShop", "100");
			charactersShop = "100";
		}
	}

	public void SaveDataPublic()
	{
		SaveData();
	}

	public static void SaveData()
	{
		SetDataVal("CurrShroomz", GameManager.currShroomzCount.ToString());
		SetDataVal("CurrSmiles", GameManager.funOMeter.ToString());
		SetDataVal("CharactersShop", charactersShop);
		SetDataVal("FpsCounter", ((FPSCounter.isOn == true) ? 1 : 0).ToString());
		print(data);
		PlayerPrefs.SetString("GameData", data);
	}

	public void ResetResources()
	{
		PlayerPrefs.DeleteAll();
		// With data cleared, SaveData rebuilds the string from the reset values.
		data = string.Empty;
		GameManager.currShroomzCount = 5;
		GameManager.funOMeter = 500;
		charactersShop = "100";
		SaveData();
		SliderParameter[] sliderParams = GetComponentsInChildren<SliderParameter>();
		foreach (SliderParameter sl in sliderParams)
		{
			sl.OnValChange(0);
		}
		SaveData();
		GameManager.ReadPrefs();
	}

	public static int GetValFromData(string paramName)
	{
		int startInd;
		int endInd;
		string paramString;

		// A missing name is appended with value 1 and 1 is returned, so unknown settings read as
		// 1.
		if (!data.Contains(paramName))
		{
			data += paramName + " " + 1 + "/n";
			return 1;
		}

		// поиск блока
		startInd = data.IndexOf(paramName);
		// Example: data "MusicVolume 5/n" gives startInd 0, endInd 13, paramString "MusicVolume 5"
		// and the value 5; a token that does not parse yields 0.
		endInd = data.IndexOf("/n", startInd);
		paramString = data.Substring(startInd, endInd - startInd);

		// разсчет значения параметра
		int parVal = -1;
		int.TryParse(paramString.Split(' ')[1], out parVal);

		return parVal;
	}

	public static void SetDataVal(string paramName, string val)
	{
		int startInd;
		int endInd;
		string paramString;
		string[] paramVals;

		// Если блока для параметра нет, добавить в конец
		if (!data.Contains(paramName))
		{
			data += paramName + " " + val + "/n";
			return;
		}

		// поиск блока
		startInd = data.IndexOf(paramName);
		endInd = data.IndexOf("/n", startInd);
		paramString = data.Substring(startInd, endInd - startInd);
		paramVals = paramString.Split(' ');
		paramVals[1] = val;
		// Only the name and the new value are kept, so any further tokens in the entry are
		// dropped; the "/n" after it stays.
		paramString = paramVals[0] + " " + paramVals[1];
		data = data.Remove(startInd, endInd - startInd);
		data = data.Insert(startInd, paramString);
	}

	public static string CharArrToString(char[] charArr)
	{
		string res = string.Empty;
		// Characters are joined in order; an empty array gives an empty string.
		for (int i = 0; i < charArr.Length; i++)
		{
			res += charArr[i].ToString();
		}
		return res;
	}
}
