// Stand-in for the analytics SDK (GA): prints each event and keeps it in GA.events; sends nothing.
using System;
using System.Collections.Generic;
using System.Globalization;

public class GA
{
	public static List<string> events = new List<string>();
	public static readonly GA_API API = new GA_API();

	internal static void record(string e)
	{
		events.Add(e);
		Console.WriteLine("GA event " + e);
	}
}

public class GA_API
{
	public readonly GA_Design Design = new GA_Design();
	public readonly GA_Business Business = new GA_Business();
}

public class GA_Design
{
	public void NewEvent(string eventName)
	{
		GA.record("Design:" + eventName);
	}

	public void NewEvent(string eventName, float eventValue)
	{
		GA.record("Design:" + eventName + ":" + eventValue.ToString(CultureInfo.InvariantCulture));
	}
}

public class GA_Business
{
	public void NewEvent(string eventName, string currency, int amount)
	{
		GA.record("Business:" + eventName + ":" + currency + ":" + amount);
	}
}
