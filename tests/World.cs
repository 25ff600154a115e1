using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scenes from a clean world and a fresh data folder, and feeds input.</summary>
public static class World
{
	public static List<string> Errors = new List<string>();

	static World()
	{
		Application.logMessageReceived += (text, stack, type) =>
		{
			if (type == LogType.Error || type == LogType.Exception) Errors.Add(text + "\n" + stack);
		};
	}

	public static void Start(int scene, GameMaster.Beginning begin = GameMaster.Beginning.Default, int which = 0, bool keepData = false)
	{
		Host.Reset();
		if (!keepData)
		{
			Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "puzzle-tests", Path.GetRandomFileName());
			Random.InitState(1);
		}
		Errors.Clear();
		Scenes.Begin = begin;
		Scenes.WhichToLoad = which;
		Scenes.Register();
		SceneManager.LoadScene(scene);
		Run(1 / 60f);
	}

	public static void Run(float seconds) => Program.Wait(seconds);

	public static void Press(string button)
	{
		Input.SetButton(button, true);
		Run(0.1f);
		Input.SetButton(button, false);
		Run(1 / 60f);
	}

	public static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
	public static GameObject Named(string name) => GameObject.Find(name);
	public static CanvasGroup Panel(string name) => Object.FindObjectsOfType<CanvasGroup>().FirstOrDefault(c => c.name == name && c.alpha > 0);

	/// <summary>Looks at button index of a menu of count buttons (CanvasControl.Aim) and clicks it.</summary>
	public static void Click(int index, int count)
	{
		float pos = Mathf.Floor(count / 2f) * 0.1f - 0.1f * index;
		Find<CamControl>().SetRot(new Vector3(-(float)System.Math.Asin(pos) * Mathf.Rad2Deg, 0, 0));
		Run(1 / 60f);
		Press("mouse0");
	}

	public static string[] Texts(string panel) => Panel(panel).GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text).ToArray();

	/// <summary>Places the player (when stand is given) and points the camera at target.</summary>
	public static Player LookAt(Vector3 target, Vector3? stand = null)
	{
		Player p = Find<Player>();
		if (stand != null) p.transform.position = stand.Value;
		Vector3 d = target - p.transform.Find("SubRot/Camera").position;
		Find<CamControl>().SetRot(new Vector3(-(float)System.Math.Asin(d.y / d.magnitude) * Mathf.Rad2Deg, (float)System.Math.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0));
		Run(1 / 60f);
		return p;
	}

	public static void Hold(string button, float seconds)
	{
		Input.SetButton(button, true);
		Run(seconds);
		Input.SetButton(button, false);
		Run(1 / 60f);
	}

	/// <summary>Looks at the named object (standing at stand when given) and holds Manip on it.</summary>
	public static void Use(string name, Vector3? stand = null, float hold = 0.1f)
	{
		LookAt(Named(name).transform.position, stand);
		Hold("Manip", hold);
	}

	public static int State(string name) => Named(name).GetComponent<StateSwitcher>().state;

	/// <summary>The save file, read as the Loader reads it.</summary>
	public static PlayerData Saved()
	{
		using FileStream f = File.OpenRead(Saver.FilePath());
		return (PlayerData)new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter { Binder = new PlayerDataBinder() }.Deserialize(f);
	}

	/// <summary>Scene 2 loaded at a milestone, with control given back.</summary>
	public static Player Play(int milestone)
	{
		Start(2, GameMaster.Beginning.Milestone, milestone);
		Run(8f);
		return Find<Player>();
	}

	/// <summary>Takes the named item to hand with a hold.</summary>
	public static void Take(string item, Vector3 stand)
	{
		Use(item, stand, 0.8f);
		Run(1f);
		Assert.Equal(item, Find<Player>().heldItem.name);
	}

	/// <summary>Presses a colour podium button from in front of the podium.</summary>
	public static void Podium(string button)
	{
		Use(button, new Vector3(-19.5f, 2.5f, 1));
		Run(1.2f);
	}

	/// <summary>Scene 2 begun as the shipped scene begins (Default), continuing from a fresh save of the milestone.</summary>
	public static Player Continue(int milestone, float timer = 0f)
	{
		Start(1);
		Saver.SaveDat(milestone, timer);
		PlayerPrefs.SetInt("Load", 1);
		Start(2, keepData: true);
		Run(8f);
		return Find<Player>();
	}
}
