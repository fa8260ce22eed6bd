// The start: plays the engine's part for the start scene. It creates the objects the scene's
// StartSceneBehavior names (its sections and the loading slider), runs the frame loop and prints the
// log, until the first screen waits for a tap.
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		float maxSeconds = args.Length > 0 ? float.Parse(args[0]) : 120f;
		StartSceneBehavior start = CreateStartScene();
		Debug.Log("[Host] start scene created");
		bool waiting = EngineLoop.RunUntil(() => WaitsForTap(start), maxSeconds);
		Debug.Log(waiting ? "[Host] the first screen waits for a tap: " + Describe(start) : "[Host] no screen waits for a tap after " + maxSeconds + " s");
		return waiting ? 0 : 1;
	}

	/// <summary>The start scene as the engine would load it: the behaviour gets its fields before Awake.</summary>
	public static StartSceneBehavior CreateStartScene()
	{
		var scene = new GameObject("StartScene");
		scene.SetActive(false);
		StartSceneBehavior start = scene.AddComponent<StartSceneBehavior>();
		start.loadingSection = Child(scene, "LoadingSection");
		start.loginToFBSection = Child(scene, "LoginSection");
		start.loadingBackground = Child(scene, "LoadingBackground");
		start.initLoadingView = Child(scene, "InitLoadingView");
		start.cityViewPrefab = new GameObject("FirstSessionCityView");
		start.cityViewPrefab.SetActive(false);
		start.loadingProgress = Child(start.loadingSection, "LoadingSlider").AddComponent<UISlider>();
		start.loginToFBSection.SetActive(false);
		scene.SetActive(true);
		return start;
	}

	static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	/// <summary>A screen waits for a tap: the login buttons, or a window the game has opened.</summary>
	public static bool WaitsForTap(StartSceneBehavior start)
	{
		return Describe(start) != null;
	}

	static string Describe(StartSceneBehavior start)
	{
		if (start && start.loginToFBSection.activeInHierarchy) return "login buttons";
		return null;
	}
}
