using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime.Loader;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the host does, from a fresh engine and save folder, and plays it with the host's actions.</summary>
static class Play
{
	/// <summary>Loads the game, the stand-ins, the host and these tests anew: fresh statics, as in a new process.</summary>
	class NewProcess : AssemblyLoadContext
	{
		protected override Assembly Load(AssemblyName name) =>
			new[] { "Game", "Stubs", "Host", "Tests" }.Contains(name.Name) ? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
	}

	/// <summary>Runs a method of the tests in a new process; arguments and results are plain values.</summary>
	public static void InNewProcess(Type type, string method, params object[] args)
	{
		var copy = new NewProcess().LoadFromAssemblyPath(typeof(Play).Assembly.Location).GetType(type.FullName);
		var m = copy.GetMethod(method, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
		try { m.Invoke(m.IsStatic ? null : Activator.CreateInstance(copy), args); }
		catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
	}

	/// <summary>True where the calling test must end because it has just run in a new process.</summary>
	public static bool Elsewhere(object test, [CallerMemberName] string method = null)
	{
		if (AssemblyLoadContext.GetLoadContext(typeof(Play).Assembly) != AssemblyLoadContext.Default) return false;
		InNewProcess(test.GetType(), method);
		return true;
	}

	public static string NewFolder() => Directory.CreateTempSubdirectory("game-test").FullName;

	/// <summary>The program's start on the given save folder (a new one by default).</summary>
	public static Session Start(string folder = null) => new Session(folder ?? NewFolder());

	/// <summary>Each action must be understood; returns the last screen.</summary>
	public static string Do(this Session session, params string[] actions)
	{
		string screen = null;
		foreach (var action in actions)
		{
			screen = session.Do(action);
			Assert.DoesNotContain("unknown action", screen);
			Assert.DoesNotContain("nothing clickable", screen);
		}
		return screen;
	}

	/// <summary>Level 1: three shapes, each with its goal to the right; the first holds a crystal.</summary>
	public static string ClearLevel1(this Session session) =>
		session.Do("tap btnStart", "swipe 100 0", "wait 4", "swipe 100 0", "wait 4", "swipe 100 0", "wait 2");

	/// <summary>Tilts the first shape away from its goal (to the right on level 1), so the ball falls off and the result shows.</summary>
	public static string Fail(this Session session, string swipe = "swipe -100 0") => session.Do("tap btnStart", swipe, "wait 4");

	/// <summary>Fails, lets the 3 s continue offer run out, and retries.</summary>
	public static void FailAndRetry(this Session session, string swipe = "swipe -100 0")
	{
		session.Fail(swipe);
		session.Do("wait 3.1", "tap btnRetry");
	}

	public static T Field<T>(object target, string name) =>
		(T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);

	public static GameContent Content => Field<GameContent>(GameMain.Instance, "gameContent");
}
