/*
 * Saves game progress and the timer value to a binary file under the persistent data path, and
 * keeps a formatted time string in PlayerPrefs. SaveEvents subscribes one handler for each
 * checkpoint event above the given progress. Each handler unsubscribes itself and then calls Save
 * with its step number.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class Saver : MonoBehaviour 
{
	public string filePath;
	public int progress;

	public CanvasControl cc;
	public Timer td;

	private void Awake()
	{
		filePath = FilePath();		
	}
	
	public void Save(int prog)
	{
		// Step 13 is stored as 12, and only steps 1 to 12 show the saved UI.
		if(prog == 13)
		{
			SaveDat(12, td.GetTimer());
		}
		else
		{
			SaveDat(prog, td.GetTimer());
		}
		PlayerPrefs.SetString("StringTime", td.GetTimerString());
		if(prog > 0 && prog < 13) cc.SavedUI();

		print("Saved: " + prog);
	}

	/// <summary>
	/// Returns the same PlayerData it wrote.
	/// </summary>
	public static PlayerData SaveDat(int prog, float timer)
	{
		BinaryFormatter bf = new BinaryFormatter();
		// File.Create overwrites any earlier save, so only the latest progress is kept.
		FileStream file = File.Create(FilePath());
		PlayerData data = new PlayerData();
		data.progress = prog;
		data.name = "Robin";
		data.timer = timer;

		bf.Serialize(file, data);
		file.Close();
		return data;
	}

	/// <summary>
	/// Example: prog 5 subscribes only Save6 to Save13 and skips checkpoints already reached; the
	/// default 0 subscribes all thirteen.
	/// </summary>
	public void SaveEvents(int prog = 0)
	{
		if(prog < 1)
		{
			Events.StartListening("YellowHatchOpened", Save1);
		}
		if(prog < 2)
		{
			Events.StartListening("SecondClue", Save2);
		}
		if(prog < 3)
		{
			Events.StartListening("AnchorLeverPushed", Save3);
		}
		if(prog < 4)
		{
			Events.StartListening("GreenButtonPressed", Save4);
		}
		if(prog < 5)
		{
			Events.StartListening("FarPylonOpened", Save5);
		}
		if(prog < 6)
		{
			Events.StartListening("RedModeOn", Save6);
		}
		if(prog < 7)
		{
			Events.StartListening("AllRedButLast", Save7);
		}
		if(prog < 8)
		{
			Events.StartListening("HutDoorOpened", Save8);
		}
		if(prog < 9)
		{
			Events.StartListening("SunCubesGathered", Save9);
		}
		if(prog < 10)
		{
			Events.StartListening("BasementUnlocked", Save10);
		}
		if(prog < 11)
		{
			Events.StartListening("CubeTowerUnlocked", Save11);
		}
		if(prog < 12)
		{			
			Events.StartListening("ApseActivated", Save12);
		}
		if(prog < 13)
		{			
			Events.StartListening("SunCode", Save13);
		}
	}

	void Save1()
	{
		// Unsubscribing before saving keeps a repeated event from saving this step again.
		Events.StopListening("YellowHatchOpened", Save1);
		Save(1);
	}

	void Save2()
	{
		Events.StopListening("SecondClue", Save2);
		Save(2);
	}

	void Save3()
	{
		Events.StopListening("AnchorLeverPushed", Save3);
		Save(3);
	}	
	void Save4()
	{
		Events.StopListening("GreenButtonPressed", Save4);
		Save(4);
	}	
	void Save5()
	{
		Events.StopListening("FarPylonOpened", Save5);
		Save(5);
	}	
	void Save6()
	{
		Events.StopListening("RedModeOn", Save6);
		Save(6);
	}	
	void Save7()
	{
		Events.StopListening("AllRedButLast", Save7);
		Save(7);
	}	
	void Save8()
	{
		Events.StopListening("HutDoorOpened", Save8);
		Save(8);
	}	
	void Save9()
	{
		Events.StopListening("SunCubesGathered", Save9);
		Save(9);
	}	
	void Save10()
	{
		Events.StopListening("BasementUnlocked", Save10);
		Save(10);
	}	
	void Save11()
	{
		Events.StopListening("CubeTowerUnlocked", Save11);
		Save(11);
	}	
	void Save12()
	{
		Events.StopListening("ApseActivated", Save12);
		Save(12);
	}	
	void Save13()
	{
		Events.StopListening("SunCode", Save13);
		Save(13);
	}

	public static string FilePath()
	{
		// Static so SaveDat can build the same path without an instance.
		return Application.persistentDataPath + Path.DirectorySeparatorChar + "playerInfo.dat";
       }	
}
