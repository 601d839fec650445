// Stand-in for Unity Test Tools' IntegrationTest: Pass and Fail record and print the outcome for the
// test component whose code called them.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using UnityEngine;

public static class IntegrationTest
{
	/// <summary>Each outcome in order: the calling test component's class name and whether it passed.</summary>
	public static readonly List<KeyValuePair<string, bool>> Results = new List<KeyValuePair<string, bool>>();

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void Pass() { Record(true); }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public static void Fail() { Record(false); }

	static void Record(bool passed)
	{
		string test = Caller();
		lock (Results) Results.Add(new KeyValuePair<string, bool>(test, passed));
		if (passed) UnityEngine.Debug.Log("IntegrationTest " + test + ": passed");
		else UnityEngine.Debug.LogError("IntegrationTest " + test + ": failed");
	}

	/// <summary>The first MonoBehaviour class on the call stack, looking through the classes that the compiler makes for lambdas.</summary>
	static string Caller()
	{
		foreach (StackFrame frame in new StackTrace().GetFrames())
		{
			Type t = frame.GetMethod()?.DeclaringType;
			while (t != null && t.IsNested && t.IsDefined(typeof(CompilerGeneratedAttribute), false)) t = t.DeclaringType;
			if (t != null && typeof(MonoBehaviour).IsAssignableFrom(t)) return t.Name;
		}
		return "(unknown)";
	}
}
